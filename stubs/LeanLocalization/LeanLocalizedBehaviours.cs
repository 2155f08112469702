// Stand-in for Lean Localization's localized components: each shows the translation of its
// TranslationName when enabled, when the name is set and when the language changes. An empty name
// leaves the text alone.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Lean.Localization
{
    public abstract class LeanLocalizedBehaviour : MonoBehaviour
    {
        [SerializeField] string translationName;

        public string TranslationName
        {
            get { return translationName; }
            set
            {
                translationName = value;
                UpdateLocalization();
            }
        }

        public void UpdateLocalization()
        {
            if (string.IsNullOrEmpty(translationName)) return;
            UpdateTranslation(LeanLocalization.GetTranslation(translationName));
        }

        public abstract void UpdateTranslation(LeanTranslation translation);

        protected virtual void OnEnable()
        {
            UpdateLocalization();
        }
    }

    /// <summary>Sets the TextMeshProUGUI text on its own GameObject.</summary>
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class LeanLocalizedTextMeshProUGUI : LeanLocalizedBehaviour
    {
        public override void UpdateTranslation(LeanTranslation translation)
        {
            GetComponent<TextMeshProUGUI>().text = translation.Data as string;
        }
    }

    /// <summary>Sets the UI Text on its own GameObject.</summary>
    [RequireComponent(typeof(Text))]
    public class LeanLocalizedText : LeanLocalizedBehaviour
    {
        public override void UpdateTranslation(LeanTranslation translation)
        {
            GetComponent<Text>().text = translation.Data as string;
        }
    }
}
