/*
 * Opens and closes a waiting menu, setting the application's target frame rate to 60 in both Show
 * and Hide.
 */
using Core.Logic.Challenge;
using Core.Logic.Practice;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Core.UI
{
    public class ResultWaitingMenu : Menu<ResultWaitingMenu>
    {
        public static void Show()
        {
            Application.targetFrameRate = 60;
            Open();
        }

        public void Hide()
        {
            Application.targetFrameRate = 60;
            Close();
        }
    }
}
