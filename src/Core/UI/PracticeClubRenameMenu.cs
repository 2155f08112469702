/*
 * Opens a rename dialog for one club and returns its outcome through a TaskCompletionSource that
 * callers wait on. Show opens the menu and calls Init, which stores the club, wires the virtual
 * keyboard callbacks, fills and focuses the input field and creates a fresh promise. Hide,
 * OnConfirm, OnCancel and OnReset each resolve that promise with a (club type, name) pair and
 * close the menu. Hide and OnCancel return the original name, OnConfirm returns the typed text and
 * OnReset returns the club's default name. While the on-screen keyboard is up, a panel is moved
 * above it.
 */
using DG.Tweening;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Core.Logic;
using Core.UI.Element;
using Core.Logic.Managers;

namespace Core.UI
{
    public class PracticeClubRenameMenu : Menu<PracticeClubRenameMenu>
    {
        /// <summary>
        /// Each Init replaces this. SetResult throws if the same promise is resolved a second time,
        /// so only one button may finish a given Show.
        /// </summary>
        private TaskCompletionSource<(CLUB_TYPE clubType, string name)> resultPromise;

        [SerializeField] private (CLUB_TYPE clubType, string name) clubInfo;

        [SerializeField] private InputField inputField;
        [SerializeField] private RectTransform rtKeyboardDodger;

        /// <summary>
        /// Keyboard handlers of an earlier Init on this instance are removed before they are added.
        /// </summary>
        private TaskCompletionSource<(CLUB_TYPE, string)> Init((CLUB_TYPE clubType, string name) clubInfo)
        {
            this.clubInfo = clubInfo;
            InputFieldExtension ext = inputField.GetComponent<InputFieldExtension>();
            ext.onVirtualKeyboardAppear -= OnVirtualKeyboardAppear;
            ext.onVirtualKeyboardDisappear -= OnVirtualKeyboardDisappear;
            ext.onVirtualKeyboardAppear += OnVirtualKeyboardAppear;
            ext.onVirtualKeyboardDisappear += OnVirtualKeyboardDisappear;
            inputField.text = clubInfo.name;
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(inputField.gameObject);
            resultPromise = new TaskCompletionSource<(CLUB_TYPE, string)>();
            return resultPromise;
        }

        private void OnVirtualKeyboardAppear(InputField inputField)
        {
            // Puts the panel's vertical centre half its height above the keyboard top. A 600-high
            // keyboard and a 200-high panel give a target Y of 700.
            float keyboardHeight = TouchScreenKeyboard.area.height;
            float modifiedY = keyboardHeight + rtKeyboardDodger.rect.height / 2.0f;
            rtKeyboardDodger.DOMoveY(modifiedY, 0.2f);
        }

        private void OnVirtualKeyboardDisappear(InputField inputField)
        {
            // Goes back by anchored position 0, although the appear path set a world Y.
            rtKeyboardDodger.DOAnchorPosY(0.0f, 0.2f);
        }

        public static TaskCompletionSource<(CLUB_TYPE, string)> Show((CLUB_TYPE clubType, string name) clubInfo)
        {
            Open();
            // Init runs after Open, so Instance refers to the opened menu.
            return Instance.Init(clubInfo);
        }

        public void Hide()
        {
            resultPromise.SetResult(clubInfo);
            Close();
        }

        public void OnConfirm()
        {
            resultPromise.SetResult((clubInfo.clubType, inputField.text));
            Close();
        }

        public void OnCancel()
        {
            resultPromise.SetResult((clubInfo.clubType, clubInfo.name));
            Close();
        }

        public void OnReset()
        {
            string defaultClubName = DefaultClubKeyName.GetDefaultClubNameWithType(clubInfo.clubType);
            resultPromise.SetResult((clubInfo.clubType, defaultClubName));
            Close();
        }
    }
}
