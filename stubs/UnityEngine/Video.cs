// Stand-in for UnityEngine.Video.VideoPlayer and for TouchScreenKeyboard. No video is played and no
// on-screen keyboard exists on this desktop: the keyboard's area is zero.
using System;

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        /// <summary>The stand-in's own hook: the video has played to its end (the host may raise it).</summary>
        public void ReachEnd()
        {
            isPlaying = false;
            loopPointReached?.Invoke(this);
        }
    }
}

namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    public class TouchScreenKeyboard
    {
        public static Rect area => new Rect(0f, 0f, 0f, 0f);
        public static bool isSupported => false;
        public static bool visible => false;
        public string text { get; set; }
        public bool active { get; set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type = TouchScreenKeyboardType.Default) => null;
    }
}
