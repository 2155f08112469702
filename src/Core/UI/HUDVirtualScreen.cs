/*
 * For touchDelay seconds after a mouse release, shows a full-screen button layer while a Button is
 * the selected UI object. The component registers itself with the ServiceLocator in Awake and
 * removes itself in OnDestroy, so other code can call EnableScreen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Core.Logic.Managers;

namespace Core.UI
{
    public class HUDVirtualScreen : MonoBehaviour {

        [SerializeField]
        private Button virtualScreen;

        private AppConfig appConfig;

        // Use this for initialization
        void Awake() {
            ServiceLocator.Add<HUDVirtualScreen>(this);
            appConfig = ServiceLocator.Get<AppConfig>();
        }

        void Start() {
            // The layer is sized to the screen's pixel size once, at startup, and is not resized
            // later.
            virtualScreen.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        }

        void Update() {
            Mouse mouse = Mouse.current;
            if (mouse == null) return;
            if (mouse.leftButton.wasReleasedThisFrame)
            {
                // Every link in the chain is null-checked, so the layer appears only when a
                // selected object exists and carries a Button.
                if (UnityEngine.EventSystems.EventSystem.current != null && 
                    UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null &&
                    UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<Button>() != null)
                    EnableScreen();
            }
        }

        void OnDestroy() {
            ServiceLocator.Remove<HUDVirtualScreen>(this);
        }

        public void EnableScreen() {
            virtualScreen.gameObject.SetActive(true);
            // Each call starts its own timer. Calls made within the delay each hide the layer when
            // their timer ends, so the earliest one hides it.
            StartCoroutine(DisableScreen());
        }

        private IEnumerator DisableScreen() {
            // touchDelay is read when the wait begins, and WaitForSeconds counts scaled game time.
            yield return new WaitForSeconds(appConfig.appConfig.touchDelay);
            virtualScreen.gameObject.SetActive(false);
        }
    }
}
