/*
 * Runs a two-step sign-up form. Step 0 sends every non-empty serial field to the server at once
 * and advances only when all of them come back valid. Step 1 checks the required fields, posts the
 * form once per distinct valid serial, then loads the pregame scene. Every step change goes
 * through SetStepActive. That method also hooks virtual-keyboard handlers, which slide a container
 * up so the focused field stays visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.UI.Element;
using DG.Tweening;
using Dortevia;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Core.UI
{
    public class SignupMenu : Menu<SignupMenu>
    {
        /// <summary>
        /// Holds one panel per step: index 0 is serial entry and index 1 is personal details.
        /// </summary>
        [SerializeField] private List<RectTransform> goSteps;
        /// <summary>
        /// Serial input fields, each with a child tagged ErrorText. Blank fields are ignored on
        /// continue.
        /// </summary>
        [SerializeField] private List<InputField> ifMultiRee;
        [SerializeField] private InputField txtCompany;
        [SerializeField] private InputField txtCompFurigana;
        [SerializeField] private InputField txtName1;
        [SerializeField] private InputField txtName2;
        [SerializeField] private InputField txtFurigana1;
        [SerializeField] private InputField txtFurigana2;
        [SerializeField] private InputField txtTel;
        [SerializeField] private InputField txtFax;
        [SerializeField] private InputField txtEmail;
        [SerializeField] private InputField txtYubin1;
        [SerializeField] private InputField txtYubin2;
        [SerializeField] private InputField txtAddress1;
        [SerializeField] private InputField txtAddress2;
        /// <summary>
        /// A field counts as missing when its InfoText child has empty text. Fields without an
        /// InfoText child count as filled.
        /// </summary>
        [SerializeField] private List<RectTransform> normalInputFields;
        /// <summary>
        /// Each entry groups several InfoText parts under one ErrorText. One empty part marks the
        /// whole group.
        /// </summary>
        [SerializeField] private List<RectTransform> splitInputFields;
        [SerializeField] private List<InputFieldExtension> inputFieldExtensions1;
        [SerializeField] private List<InputFieldExtension> inputFieldExtensions2;
        [SerializeField] private RectTransform rtKeyboardDodger;
        [SerializeField] private Toggle toggleUserConsent;
        
        [ReadOnly]
        [SerializeField]
        private int _step;
        [ReadOnly]
        private List<InputField> ifListValidREE;

        protected override void Awake()
        {
            base.Awake();
            SetStepActive(0);
        }

        public void OnBackButtonPressed()
        {
            // Back from step 0 closes the menu. Back from step 1 returns to serial entry, leaving
            // the entered serials in place.
            switch (_step)
            {
                case 0:
                    Close();
                    break;
                case 1:
                    SetStepActive(0);
                    break;
            }
        }

        public void OnContinueButtonPressed()
        {
            switch (_step)
            {
                case 0:
                {
                    // All error labels are hidden first, so only errors from this attempt show.
                    foreach (var field in ifMultiRee)
                    {
                        var errorTf = field.transform.FindChildByTag("ErrorText");
                        errorTf.gameObject.SetActive(false);
                    }

                    // If every field is blank, this list is empty, no request is sent, and the
                    // form stays on step 0.
                    var ifListREE = ifMultiRee.Where(field => field.text.Length > 0).ToList();
                    ifListValidREE = new List<InputField>();
                    foreach (var REE in ifListREE)
                    {
                        var error = REE.transform.FindChildByTag("ErrorText");
                        error.gameObject.SetActive(false);
                        var errorText = error.GetComponent<TMP_Text>();
                        if (REE.text.Length == 0) continue;
                        // Check validness of REE on server
                        StartCoroutine(ServerAPIMgr.RequestREECheck(REE.text, result =>
                        {
                            // Runs once per serial when the server answers. The step advances when
                            // the valid count equals the number of non-empty fields. With three
                            // serials and one invalid, the count stops at 2, that field shows an
                            // error, and the step stays. Result codes not listed here show no
                            // message.
                            switch (result)
                            {
                                case ServerAPIMgr.RESULT_CODE.SERIAL_VALID:
                                    ifListValidREE.Add(REE);
                                    if (ifListValidREE.Count == ifListREE.Count)
                                        SetStepActive(1);
                                    break;
                                case ServerAPIMgr.RESULT_CODE.REGISTERED_BEFORE:
                                    error.gameObject.SetActive(true);
                                    errorText.text =
                                        LeanLocalization.GetTranslationText("SN_ALREADY_REG");
                                    break;
                                case ServerAPIMgr.RESULT_CODE.SERIAL_INVALID:
                                    error.gameObject.SetActive(true);
                                    errorText.text =
                                        LeanLocalization.GetTranslationText("SN_INVALID");
                                    break;
                                case ServerAPIMgr.RESULT_CODE.NO_INTERNET:
                                    error.gameObject.SetActive(true);
                                    errorText.text = LeanLocalization.GetTranslationText("NO_INTERNET_CONNECTION");
                                    break;
                            }
                        }));
                    }

                    break;
                }
                case 1:
                {
                    if (CheckInfoValid())
                    {
                        // The same serial typed into two fields is posted only once.
                        var multiREEs = ifListValidREE.Select(field => field.text).Distinct().ToList();
                        foreach (var multiREE in multiREEs)
                        {
                            SendDataToServer(multiREE);
                        }
                        // The scene load starts right after the post requests are started and does
                        // not wait for their responses.
                        SceneTransitor.LoadScene(SCENE.PREGAME);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Checks every field rather than stopping at the first gap, so all missing fields show
        /// their errors together.
        /// </summary>
        private bool CheckInfoValid()
        {
            var isInfoFilled = true;
            foreach (var normalInputField in normalInputFields)
            {
                var infoTf = normalInputField.FindChildByTag("InfoText");
                var errorTf = normalInputField.FindChildByTag("ErrorText");

                if (infoTf != null && infoTf.GetComponent<Text>().text == "")
                {
                    errorTf.gameObject.SetActive(true);
                    isInfoFilled = false;
                }
                else errorTf.gameObject.SetActive(false);
            }

            foreach (var splitInputField in splitInputFields)
            {
                var infoTfs = splitInputField.FindDeepChildrenByTag("InfoText");
                var errorTf = splitInputField.FindChildByTag("ErrorText");
                // The group's error is hidden first and shown again if any part is empty.
                errorTf.gameObject.SetActive(false);

                foreach (var infoTf in infoTfs)
                {
                    if (infoTf != null && infoTf.GetComponent<Text>().text == "")
                    {
                        errorTf.gameObject.SetActive(true);
                        isInfoFilled = false;
                    }
                }
            }

            return isInfoFilled;
        }

        private void SendDataToServer(string REE)
        {
            // Name parts are joined with a space. The two postal-code parts are joined with a
            // hyphen and sent as yubin, so "123" and "4567" become "123-4567".
            var nameStr = txtName1.text + " " + txtName2.text;
            var furiganaStr = txtFurigana1.text + " " + txtFurigana2.text;
            var addressStr = txtYubin1.text + "-" + txtYubin2.text;
            // Each serial gets its own post carrying the same form values, and the result of each
            // post is not inspected.
            StartCoroutine(ServerAPIMgr.RequestPostData(REE: REE, email: txtEmail.text,
                name: nameStr, furigana: furiganaStr, tel: txtTel.text, yubin: addressStr,
                address1: txtAddress1.text, address2: txtAddress2.text,
                company: txtCompany.text, compFurigana: txtCompFurigana.text,
                fax: txtFax.text, userConsent: toggleUserConsent.isOn));
        }

        /// <summary>
        /// Shows only the panel at index step, which must be a valid index into goSteps. It then
        /// hooks keyboard handlers for that step's fields, once each however often the step is shown.
        /// </summary>
        private void SetStepActive(int step)
        {
            _step = step;
            foreach (var go in goSteps)
                go.gameObject.SetActive(false);
            goSteps[_step].gameObject.SetActive(true);

            switch (_step)
            {
                case 0:
                    foreach (var extension in inputFieldExtensions1)
                    {
                        // Removing a handler that was never attached does nothing, so the first
                        // call simply adds both handlers.
                        extension.onVirtualKeyboardAppear -= OnVirtualKeyboardAppear;
                        extension.onVirtualKeyboardDisappear -= OnVirtualKeyboardDisappear;
                        extension.onVirtualKeyboardAppear += OnVirtualKeyboardAppear;
                        extension.onVirtualKeyboardDisappear += OnVirtualKeyboardDisappear;
                    }

                    break;
                case 1:
                    foreach (var extension in inputFieldExtensions2)
                    {
                        extension.onVirtualKeyboardAppear -= OnVirtualKeyboardAppear;
                        extension.onVirtualKeyboardDisappear -= OnVirtualKeyboardDisappear;
                        extension.onVirtualKeyboardAppear += OnVirtualKeyboardAppear;
                        extension.onVirtualKeyboardDisappear += OnVirtualKeyboardDisappear;
                    }

                    break;
            }
        }

        private void OnVirtualKeyboardAppear(InputField inputField)
        {
            var inputFieldRT = inputField.GetComponent<RectTransform>();
            // The lift is the keyboard height minus the field's y position plus the field's
            // height, floored at 0. With a keyboard of 600, a field at y 400 and a height of 50,
            // the lift is 250. A field at y 700 gives −50, which becomes 0.
            var anchorPosY =
                Mathf.Max(0, TouchScreenKeyboard.area.height - inputFieldRT.position.y + inputFieldRT.rect.height);
            // Tweens the container over 0.2 seconds, and hiding the keyboard tweens it back to 0.
            rtKeyboardDodger.DOAnchorPosY(anchorPosY, 0.2f);
        }

        private void OnVirtualKeyboardDisappear(InputField inputField)
        {
            rtKeyboardDodger.DOAnchorPosY(0, 0.2f);
        }
    }
}
