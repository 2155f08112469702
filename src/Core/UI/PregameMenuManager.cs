/*
 * After the base menu setup, opens a challenge menu when a flag in TemporarySettingMgr asks for
 * one. Both flags are checked in turn, and each is cleared after use so it acts only once.
 */
using Core.Logic.Managers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Core.UI
{
	public class PregameMenuManager : MenuManager
	{
        protected override void Start()
        {
            base.Start();

            TemporarySettingMgr temporarySettingMgr = ServiceLocator.Get<TemporarySettingMgr>();
            if (temporarySettingMgr.isMoveToPreChallenge)
            {
                Menu<ChooseModeMenu>.Instance.ShowChallengeChooseMode();
                temporarySettingMgr.isMoveToPreChallenge = false;
            }

            if (temporarySettingMgr.isMoveToChallenge)
            {
                ChallengePlayerModeMenu.Show();
                temporarySettingMgr.isMoveToChallenge = false;
            }
        }
	}
}
