// Stand-in for UnityEngine.Video.VideoPlayer and for TouchScreenKeyboard. No video is played and no
// on-screen keyboard exists on this desktop: the keyboard's area is zero.
using System;

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; set; }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;
        public event EventHandler prepareCompleted;

        public VideoClip clip { get; set; }
        public string url { get; set; }
        public bool isLooping { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public double time { get; set; }

        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
        public void Prepare() => prepareCompleted?.Invoke(this);

        /// <summary>The stand-in's own hook: the video has played to its end (the host may raise it).</summary>
        public void ReachEnd()
        {
            isPlaying = isLooping;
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
        public static bool hideInput { get; set; }
        public string text { get; set; }
        public bool active { get; set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type = TouchScreenKeyboardType.Default) => null;
    }
}
