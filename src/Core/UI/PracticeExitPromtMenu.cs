/*
 * Asks whether to leave practice: Yes closes the prompt and loads the pre-game scene, and No only
 * closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Core.Logic.Practice;

namespace Core.UI
{
    public class PracticeExitPromtMenu : Menu<PracticeExitPromtMenu>
    {
        public static void Show()
        {
            Open();
        }

        public void BtnYesPressed()
        {
            Close();
            SceneTransitor.LoadScene(SCENE.PREGAME);
        }

        public void BtnNoPressed()
        {
            Close();
        }
    }
}
