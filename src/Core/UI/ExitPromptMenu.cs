using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Core.Logic.Managers;

namespace Core.UI
{
    /// <summary>
    /// Confirmation prompt shown before the application quits.
    /// </summary>
    public class ExitPromptMenu : Menu<ExitPromptMenu>
    {
        public static void Show()
        {
            Open();
        }

        /// <summary>
        /// Closes the prompt window and quits the game when the Yes button is pressed.
        /// </summary>
        public void BtnYesPressed()
        {
            // The prompt is closed before Application.Quit, which does nothing in the Unity
            // editor, so the prompt still goes away there.
            Close();
            Application.Quit();
        }

        /// <summary>
        /// The game close prompt window is closed when the No button is pressed.
        /// </summary>
        public void BtnNoPressed()
        {
            Close();
        }
    }
}
