// Stand-in for Lean Localization (namespace Lean.Localization): the current language and the phrases
// of each language, read from StreamingAssets/Localization/<Language>.txt. Each line of such a file
// is "KEY = text"; the key ends at the first '=', both sides are trimmed, "\n" in a text is a line
// break, and empty lines and lines starting with '#' are skipped.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Lean.Localization
{
    /// <summary>One phrase in the current language; Data holds its text.</summary>
    public class LeanTranslation
    {
        public object Data;
    }

    public static class LeanLocalization
    {
        static readonly Dictionary<string, Dictionary<string, string>> phrases = new Dictionary<string, Dictionary<string, string>>();
        static string currentLanguage = "English";

        /// <summary>Setting it shows the new language at once on every enabled localized component.</summary>
        public static string CurrentLanguage
        {
            get { return currentLanguage; }
            set
            {
                currentLanguage = value;
                foreach (var localized in Object.FindObjectsOfType<LeanLocalizedBehaviour>())
                    if (localized.isActiveAndEnabled) localized.UpdateLocalization();
            }
        }

        /// <summary>The phrase in the current language; a missing phrase gives its name.</summary>
        public static string GetTranslationText(string name)
        {
            return PhrasesOf(currentLanguage).TryGetValue(name, out string text) ? text : name;
        }

        public static LeanTranslation GetTranslation(string name)
        {
            return new LeanTranslation { Data = GetTranslationText(name) };
        }

        /// <summary>A language's file is read on first use; a language without a file has no phrases.</summary>
        static Dictionary<string, string> PhrasesOf(string language)
        {
            if (phrases.TryGetValue(language, out var table)) return table;
            table = new Dictionary<string, string>();
            string path = Path.Combine(Application.streamingAssetsPath, "Localization", language + ".txt");
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int eq = line.IndexOf('=');
                    if (eq < 0 || line.TrimStart().StartsWith("#")) continue;
                    table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
                }
            }
            phrases[language] = table;
            return table;
        }
    }
}
