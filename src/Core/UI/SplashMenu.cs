/*
 * Plays the intro video and, when it ends or is skipped, loads the pregame scene if logged in,
 * otherwise the login scene.
 */
using UnityEngine;
using UnityEngine.Video;

namespace Core.UI
{
    public class SplashMenu : MonoBehaviour
    {
        [SerializeField] private VideoPlayer videoPlayer;

        private void Start()
        {
            // loopPointReached fires when playback reaches the end, so finishing the video acts
            // like pressing skip.
            videoPlayer.loopPointReached += VideoPlayer_loopPointReached;
        }

        private void VideoPlayer_loopPointReached(VideoPlayer source)
        {
            SkipIntro();
        }

        public void SkipIntro()
        {
            if (ServerAPIMgr.IsLogginIn())
                SceneTransitor.LoadScene(SCENE.PREGAME);
            else
                SceneTransitor.LoadScene(SCENE.LOGIN);
        }
    }
}
