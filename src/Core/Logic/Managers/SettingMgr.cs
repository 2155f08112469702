using System.IO;
using Lean.Localization;
using UnityEngine;

namespace Core.Logic.Managers
{
    /// <summary>
    /// Holds the app and practice settings. They are read from a JSON file in the persistent data
    /// folder (defaults when there is none) and written only by Save.
    /// </summary>
    public class SettingMgr : MonoBehaviour
    {
        const string FILE_NAME = "setting.json";

        public SettingInfo settingInfo;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
        }

        void Awake()
        {
            ServiceLocator.Add<SettingMgr>(this);
            Load();
            DefaultClubKeyName.InitDefaultClubKeyName();
        }

        void OnDestroy()
        {
            ServiceLocator.Remove<SettingMgr>(this);
        }

        void Load()
        {
            settingInfo = File.Exists(FilePath)
                ? JsonUtility.FromJson<SettingInfo>(File.ReadAllText(FilePath))
                : SettingInfo.GetDefaultValue();
        }

        public void Save()
        {
            File.WriteAllText(FilePath, JsonUtility.ToJson(settingInfo, true));
        }

        /// <summary>
        /// Back to the defaults in memory; the file keeps the old values until the next Save.
        /// </summary>
        public void Reset()
        {
            settingInfo = SettingInfo.GetDefaultValue();
        }

        public void OnEngToggle()
        {
            SetLanguage("English");
        }

        public void OnJapToggle()
        {
            SetLanguage("Japanese");
        }

        public void OnKorToggle()
        {
            SetLanguage("Korean");
        }

        public void OnChineseToggle()
        {
            SetLanguage("Chinese");
        }

        /// <summary>
        /// The default club names are translations, so they are read again in the new language.
        /// </summary>
        void SetLanguage(string language)
        {
            LeanLocalization.CurrentLanguage = language;
            DefaultClubKeyName.InitDefaultClubKeyName();
        }
    }
}
