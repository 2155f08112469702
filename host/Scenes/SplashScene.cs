using System.Collections;
using Core.UI;
using UnityEngine;
using UnityEngine.Video;

namespace Host
{
    /// <summary>
    /// SPLASH: the intro video and its menu; the video plays for a few seconds, then its end takes
    /// the menu's own way on, as the skip button does.
    /// </summary>
    public static class SplashScene
    {
        public const float VIDEO_SECONDS = 3f;

        public static void Build()
        {
            Scenes.EnsureManagers();
            var splash = Kit.Make<SplashMenu>("SplashMenu");
            var video = Kit.Get<VideoPlayer>(splash, "videoPlayer");
            video.gameObject.AddComponent<VideoPlayback>();
            splash.gameObject.SetActive(true);
        }

        /// <summary>The engine's part of playing the video: it reaches its end after VIDEO_SECONDS.</summary>
        class VideoPlayback : MonoBehaviour
        {
            IEnumerator Start()
            {
                var video = GetComponent<VideoPlayer>();
                video.Play();
                yield return new WaitForSeconds(VIDEO_SECONDS);
                video.ReachEnd();
            }
        }
    }
}
