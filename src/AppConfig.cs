/*
 * Loads StreamingAssets/AppConfig.json into the serializable settings object and registers this
 * component with the service locator. It also copies the registration address into ServerAPIMgr,
 * so requests made after this Awake use the configured address instead of the built-in default.
 */
using Core.Logic.Managers;
using System.IO;
using UnityEngine;

public class AppConfig : MonoBehaviour
{
    [System.Serializable]
    public class AppConfigJson
    {
        public int dateTime;
        public float touchDelay;
        /// <summary>
        /// Where ServerAPIMgr sends serials for the licence check.
        /// </summary>
        public string registrationURL;
    }

    public AppConfigJson appConfig;

    private void Awake()
    {
        ServiceLocator.Add(this);
        // The lines are joined with no separator; JSON ignores whitespace between tokens. A
        // missing file throws here and stops the rest of Awake.
        var _json = string.Join("", File.ReadAllLines(Application.streamingAssetsPath + "/AppConfig.json"));
        appConfig = JsonUtility.FromJson<AppConfigJson>(_json);
        ServerAPIMgr.URL = appConfig.registrationURL;
    }
}
