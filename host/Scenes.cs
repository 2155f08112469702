using System;
using Core.Logic;
using Core.Logic.Managers;
using Core.UI;
using Sensor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI.Extensions;

namespace Host
{
    /// <summary>
    /// Registers a builder for each SCENE and makes, once, the managers that live across scenes.
    /// </summary>
    public static class Scenes
    {
        static Options options;
        static RegistrationServer server;
        static GameObject managers;
        static GameObject pregameManagers;

        public static void Register(Options value)
        {
            options = value;
            managers = null;
            pregameManagers = null;
            SceneManager.RegisterBuilder(SCENE.SPLASH.ToString(), SplashScene.Build);
            SceneManager.RegisterBuilder(SCENE.LOGIN.ToString(), LoginScene.Build);
            SceneManager.RegisterBuilder(SCENE.PREGAME.ToString(), PregameScene.Build);
            SceneManager.RegisterBuilder(SCENE.PRACTICE.ToString(), PracticeScene.Build);
            SceneManager.RegisterBuilder(SCENE.CHALLENGE.ToString(), ChallengeScene.Build);
        }

        public static void Shutdown()
        {
            server?.Dispose();
            server = null;
        }

        /// <summary>
        /// The managers of every scene: app config, settings, the one-shot navigation flags and
        /// the event system. The registration server's stand-in is started when the config points
        /// at this machine.
        /// </summary>
        public static void EnsureManagers()
        {
            if (managers) return;
            managers = Kit.Go("Managers", null, false);
            UnityEngine.Object.DontDestroyOnLoad(managers);
            managers.AddComponent<AppConfig>();
            managers.AddComponent<SettingMgr>();
            managers.AddComponent<TemporarySettingMgr>();
            managers.AddComponent<EventSystem>();
            managers.SetActive(true);

            string registrationURL = managers.GetComponent<AppConfig>().appConfig.registrationURL;
            if (server == null && !options.NoServer && new Uri(registrationURL).IsLoopback)
            {
                try
                {
                    server = RegistrationServer.Start(registrationURL);
                }
                catch (System.Net.HttpListenerException e)
                {
                    // Another program holds the port: the licence check then finds no server.
                    Debug.LogWarning("Registration server stand-in not started: " + e.Message);
                }
            }
        }

        /// <summary>
        /// The managers that the pregame and ingame scenes add: the record store, the sensor with
        /// its manager, the club colours, and the HUD with its own menu manager.
        /// </summary>
        public static void EnsurePregameManagers()
        {
            EnsureManagers();
            if (pregameManagers) return;
            pregameManagers = Kit.Go("PregameManagers", null, false);
            UnityEngine.Object.DontDestroyOnLoad(pregameManagers);
            pregameManagers.AddComponent<UserRecordMgr>();

            var colors = pregameManagers.AddComponent<ClubColorData>();
            colors.clubColors = new System.Collections.Generic.List<Color>();
            int count = Enum.GetValues(typeof(CLUB_TYPE)).Length;
            for (int i = 0; i < count; i++)
            {
                // One hue a club, stepping round the colour wheel.
                colors.clubColors.Add(Hue((float)i / count));
            }

            ISensor sensor = options.SdkSensor
                ? (ISensor)Kit.Go("VelvaniaSensor", pregameManagers.transform).AddComponent<VelvaniaSensor>()
                : Kit.Go("GSenseSensor", pregameManagers.transform).AddComponent<GSenseSensor>();
            var sensorMgr = pregameManagers.AddComponent<SensorMgr>();
            sensorMgr.golfSensor = sensor;

            var hud = Kit.Make<MenuManager>("HUDMenuManager", pregameManagers.transform);
            Kit.Menu<PregameHUDMenu>(hud);
            hud.gameObject.SetActive(true);
            var hudScreen = Kit.Make<HUDVirtualScreen>("HUDVirtualScreen", pregameManagers.transform);
            hudScreen.gameObject.SetActive(true);
            Kit.Get<UnityEngine.UI.Button>(hudScreen, "virtualScreen").gameObject.SetActive(false);

            pregameManagers.SetActive(true);
        }

        static Color Hue(float h)
        {
            float r = Mathf.Clamp01(Mathf.Abs(h * 6 - 3) - 1), g = Mathf.Clamp01(2 - Mathf.Abs(h * 6 - 2)), b = Mathf.Clamp01(2 - Mathf.Abs(h * 6 - 4));
            return new Color(r, g, b);
        }
    }
}
