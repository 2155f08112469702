/*
 * Login screen that sends the typed serial to the server, acts on the result, and lifts the layout
 * while the virtual keyboard covers the field. An empty field shows an error without making any
 * request. Otherwise RequestLogin runs as a coroutine, and its callback either loads the pregame
 * scene and saves the login or shows a localized error message.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using TMPro;
using Sensor;
using Core.UI.Element;
using Lean.Localization;

namespace Core.UI
{
	public class LoginMenu : Menu <LoginMenu > {

        [SerializeField]
		InputField fieldRee;
		[SerializeField]
		GameObject goError;

		[SerializeField]
		RectTransform rtKeyboardDodger;

        private void Start()
        {
			//keyboard avoidance
			InputFieldExtension IF = fieldRee.GetComponent<InputFieldExtension>();
			// These keyboard handlers move rtKeyboardDodger up and back down.
			IF.onVirtualKeyboardAppear += OnVirtualKeyboardAppear;
			IF.onVirtualKeyboardDisappear += OnVirtualKeyboardDisappear;
		}

        public void OnContinueButtonPressed()
        {
            if(fieldRee.text.Length == 0)
            {
                goError.SetActive(true);
                goError.GetComponent<TextMeshProUGUI>().text = LeanLocalization.GetTranslationText("LOGIN_SIGNUP/SN_INVALID");
                return;
            }
            // The callback runs when the coroutine finishes, so fieldRee.text is read again at
            // that point for SaveLogin.
            StartCoroutine(ServerAPIMgr.RequestLogin(fieldRee.text, (result) => {
                switch (result)
                {
                    case ServerAPIMgr.RESULT_CODE.NO_INTERNET:
                        goError.SetActive(true);
                        goError.GetComponent<TextMeshProUGUI>().text = LeanLocalization.GetTranslationText("NO_INTERNET_CONNECTION");
						break;

                    case ServerAPIMgr.RESULT_CODE.REGISTERED:
                        SceneTransitor.LoadScene(SCENE.PREGAME);
						ServerAPIMgr.SaveLogin(fieldRee.text);
						break;

                    case ServerAPIMgr.RESULT_CODE.VALID:
						goError.SetActive(true);
						goError.GetComponent<TextMeshProUGUI>().text = LeanLocalization.GetTranslationText("SN_INVALID");

						break;

                    case ServerAPIMgr.RESULT_CODE.SERIAL_INVALID:
                        goError.SetActive(true);
                        goError.GetComponent<TextMeshProUGUI>().text = LeanLocalization.GetTranslationText("SN_INVALID");
						break;
                }
            }));
        }

		void OnVirtualKeyboardAppear(InputField inputField)
		{
			RectTransform rtInputField = inputField.GetComponent<RectTransform>();
			// The lift is the keyboard height minus the field's lower edge, and is never negative.
			// With keyboard 800, field y 500 and height 100: 800 - 400 = 400, so the dodger rises
			// 400 over 0.2 s. A field at y 1000 gives a negative value, so there is no lift.
			float inputFilePosY = rtInputField.position.y - (rtInputField.rect.height); //world scale
			float height = Mathf.Max(0f, TouchScreenKeyboard.area.height - inputFilePosY);

			rtKeyboardDodger.DOAnchorPosY(height, 0.2f);
		}

		void OnVirtualKeyboardDisappear(InputField inputField)
		{
			// Returns the dodger to 0 over the same 0.2 s.
			rtKeyboardDodger.DOAnchorPosY(0f, 0.2f);
		}

	}
}
