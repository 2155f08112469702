using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Sensor;

namespace Core.UI
{
	public class LoginSignupMenu : Menu <LoginSignupMenu > {

		/// <summary>
		/// Keeps the screen awake while on this menu; the setting from SettingMgr applies again
		/// later.
		/// </summary>
		void Start()
		{
			//stay on when this menu , after that it will backs to default
			//setting at settingMgr
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}

		public void OnBtnSignupPressed()
		{
            Menu<SignupMenu>.Open();
		}

		public void OnBtnLoginPressed()
		{
            Menu<LoginMenu>.Open();
		}
	}
}
