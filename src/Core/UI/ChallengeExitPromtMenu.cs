/*
 * Exit prompt for a challenge. New challenge sets both TemporarySettingMgr flags and exit sets
 * only the pre-challenge flag, each before loading the pregame scene. Repeat reloads the challenge
 * scene directly, and cancel only closes the prompt.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using Core.Logic.Managers;

namespace Core.UI
{
    public class ChallengeExitPromtMenu : Menu<ChallengeExitPromtMenu>
    {
        public static void Show()
        {
            Menu<ChallengeExitPromtMenu>.Open();
        }

        public void NewChallengePressed()
        {
            ServiceLocator.Get<TemporarySettingMgr>().isMoveToPreChallenge = true;
            ServiceLocator.Get<TemporarySettingMgr>().isMoveToChallenge = true;
            SceneTransitor.LoadScene(SCENE.PREGAME);
        }

        public void RepeatChallengePressed()
        {
            SceneTransitor.LoadScene(SCENE.CHALLENGE);
        }

        public void ExitPressed()
        {
            ServiceLocator.Get<TemporarySettingMgr>().isMoveToPreChallenge = true;
            SceneTransitor.LoadScene(SCENE.PREGAME);
        }

        public void CancelPressed()
        {
            Close();
        }
    }
}
