/*
 * Polls the sibling InputField each frame and raises one callback when its on-screen keyboard
 * appears and another when it goes away. The appear callback waits until the keyboard object
 * exists and the reported keyboard area has a height above zero. The disappear callback fires once
 * the keyboard object is null. The flag makes each callback fire only once per transition instead
 * of every frame.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Core.UI.Element
{
    [RequireComponent(typeof(InputField))]
    public class InputFieldExtension : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            inputField = GetComponent<InputField>();

        }

        // Update is called once per frame
        void Update()
        {
            // Once the keyboard object is gone, the disappear callback fires and the frame ends
            // early, so the appear check cannot run in the same frame.
            if (isVirtualKeyboardOnScreen && inputField.touchScreenKeyboard == null)
            {
                SetStatus(false);
                return;
            }
            if (!isVirtualKeyboardOnScreen && inputField.touchScreenKeyboard != null &&
            TouchScreenKeyboard.area.height > 0)
            {
                SetStatus(true);

            }
        }

        private void SetStatus(bool status)
        {
            isVirtualKeyboardOnScreen = status;
            if (isVirtualKeyboardOnScreen)
            {
                onVirtualKeyboardAppear?.Invoke(inputField);
            }
            else
            {
                onVirtualKeyboardDisappear?.Invoke(inputField);
            }
        }
        private InputField inputField;
        private bool isVirtualKeyboardOnScreen = false;
        public UnityAction<InputField> onVirtualKeyboardAppear;
        public UnityAction<InputField> onVirtualKeyboardDisappear;
    }
}
