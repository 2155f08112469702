using System.Collections.Generic;
using Core.UI;
using Core.UI.Element;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    /// <summary>
    /// LOGIN: the menu manager with the terms of service first, the login choice, the serial login
    /// and the two-step sign-up.
    /// </summary>
    public static class LoginScene
    {
        public static void Build()
        {
            Scenes.EnsureManagers();
            var manager = Kit.Make<MenuManager>("LoginMenuManager");

            Kit.Menu<TermsOfServiceMenu>(manager, menu =>
            {
                var group = Kit.Get<ToggleGroup>(menu, "toggleGroup");
                Kit.Toggle(group.transform, "toggleDisagree", true, group);
                var agree = Kit.Get<Toggle>(menu, "toggleAgree");
                agree.transform.SetParent(group.transform, false);
                agree.group = group;
                Kit.Get<Button>(menu, "btnActive").interactable = false;
            });

            Kit.Menu<LoginSignupMenu>(manager);

            Kit.Menu<LoginMenu>(manager, menu =>
            {
                var error = Kit.Go("goError", menu.transform, false);
                error.AddComponent<TextMeshProUGUI>();
                Kit.Set(menu, "goError", error);
                var field = Kit.Input(menu.transform, "fieldRee");
                field.gameObject.AddComponent<InputFieldExtension>();
                Kit.Set(menu, "fieldRee", field);
            });

            Kit.Menu<SignupMenu>(manager, BuildSignup);

            manager.gameObject.SetActive(true);
        }

        /// <summary>
        /// Step 0 holds three serial fields, each with its error text; step 1 the contact details:
        /// email, phone and address must be filled, and the split rows name, furigana and postal
        /// code in both parts; company, fax and the second address line may stay empty.
        /// </summary>
        static void BuildSignup(SignupMenu menu)
        {
            var step0 = (RectTransform)Kit.Go("step0", menu.transform).transform;
            var step1 = (RectTransform)Kit.Go("step1", menu.transform).transform;
            Kit.Set(menu, "goSteps", new List<RectTransform> { step0, step1 });

            var serials = new List<InputField>();
            var extensions1 = new List<InputFieldExtension>();
            for (int i = 1; i <= 3; i++)
            {
                var field = Kit.Input(step0, "ree" + i);
                ErrorText(field.transform);
                extensions1.Add(field.gameObject.AddComponent<InputFieldExtension>());
                serials.Add(field);
            }
            Kit.Set(menu, "ifMultiRee", serials);
            Kit.Set(menu, "inputFieldExtensions1", extensions1);

            var extensions2 = new List<InputFieldExtension>();
            var normal = new List<RectTransform>();
            var split = new List<RectTransform>();
            InputField Field(string field, Transform parent, bool required)
            {
                var input = Kit.Input(parent, field, required ? "InfoText" : "Untagged");
                extensions2.Add(input.gameObject.AddComponent<InputFieldExtension>());
                Kit.Set(menu, field, input);
                return input;
            }
            foreach (var name in new[] { "txtEmail", "txtTel", "txtAddress1" })
            {
                var row = Kit.Go(name + "Row", step1).transform;
                var field = Field(name, row, true);
                // The row's own InfoText is the field's shown text.
                field.textComponent.transform.SetParent(row, false);
                ErrorText(row);
                normal.Add((RectTransform)row);
            }
            foreach (var pair in new[] { ("txtName1", "txtName2"), ("txtFurigana1", "txtFurigana2"), ("txtYubin1", "txtYubin2") })
            {
                var row = Kit.Go(pair.Item1 + "Row", step1).transform;
                Field(pair.Item1, row, true);
                Field(pair.Item2, row, true);
                ErrorText(row);
                split.Add((RectTransform)row);
            }
            foreach (var name in new[] { "txtCompany", "txtCompFurigana", "txtFax", "txtAddress2" })
            {
                Field(name, step1, false);
            }
            Kit.Set(menu, "normalInputFields", normal);
            Kit.Set(menu, "splitInputFields", split);
            Kit.Set(menu, "inputFieldExtensions2", extensions2);
        }

        /// <summary>The error marker of a field, hidden until the menu shows it.</summary>
        static void ErrorText(Transform parent)
        {
            var error = Kit.Go("ErrorText", parent, false);
            error.tag = "ErrorText";
            error.AddComponent<TextMeshProUGUI>().text = "*";
        }
    }
}
