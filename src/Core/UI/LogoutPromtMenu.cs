/*
 * Logout confirmation: Yes closes the prompt, hides the settings menu (which saves the settings),
 * logs out and loads the login scene; No only closes the prompt.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using TMPro;
using Core.Logic.Managers;
using Core.UI.Element;
using Lean.Localization;


namespace Core.UI
{
	public class LogoutPromtMenu : Menu <LogoutPromtMenu> 
	{
        public static void Show()
        {
            Open();
		}

        public void BtnYesPressed()
        {
			Close();
			HumanMarkMenu.Instance.Hide();
			ServerAPIMgr.Logout();
			SceneTransitor.LoadScene(SCENE.LOGIN); 
        }

		public void BtnNoPressed()
		{
			Close();
		}

	}
}
