/*
 * Two-state toggle on a Button. Each click flips isOn, shows either imgOn or imgOff, gives the
 * highlight color to the matching label and the normal color to the other, then raises
 * onSwitchValueChanged. IsOn sets the state from code and raises the event even when the value
 * does not change. Start applies the serialized initial state before it starts listening for
 * clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Core.UI.Element
{
    [RequireComponent(typeof(Button))]
    public class SwitchButton : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            SetEffect();
            button = GetComponent<Button>();
            button.onClick.AddListener(OnSwitch);
        }
    
        private Button button;

        [SerializeField]
        private Color highlightColor;

        [SerializeField]
        private Color normalColor;

        [SerializeField]
        private Image imgOn;

        [SerializeField]
        private Image imgOff;

        [SerializeField]
        private TextMeshProUGUI txtOn;

        [SerializeField]
        private TextMeshProUGUI txtOff;

        [SerializeField]
        private bool _isOn = true;

        public bool isOn
        {
            get { return _isOn; } 
            private set { _isOn = value; }
        }

        [System.Serializable]
        public class OnSwitchValueChanged : UnityEngine.Events.UnityEvent
        {
        }

        public OnSwitchValueChanged onSwitchValueChanged;

        /// <summary>
        /// Unlike a click, this sets the given value rather than toggling, but it notifies
        /// listeners the same way.
        /// </summary>
        public void IsOn(bool value)
        {
            isOn = value;
            SetEffect();
            onSwitchValueChanged?.Invoke();
        }

        private void OnSwitch()
        {
            isOn = !isOn;
            SetEffect();
            onSwitchValueChanged?.Invoke();
        }

        private void SetEffect()
        {
            if (isOn)
            {
                imgOn.gameObject.SetActive(true);
                imgOff.gameObject.SetActive(false);
                txtOn.color = highlightColor;
                txtOff.color = normalColor;
            }
            else
            {
                imgOn.gameObject.SetActive(false);
                imgOff.gameObject.SetActive(true);
                txtOn.color = normalColor;
                txtOff.color = highlightColor;
            }
        }
    }
}
