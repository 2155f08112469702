// Stand-in for Modern UI Pack's SwitchManager (namespace Michsky.UI.ModernUIPack): an on/off switch.
// A click on its Button flips it and raises OnEvents or OffEvents; SetValue only shows a state, so
// putting a switch back from code never calls its handlers again.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Michsky.UI.ModernUIPack
{
    [RequireComponent(typeof(Button))]
    public class SwitchManager : MonoBehaviour
    {
        public UnityEvent OnEvents = new UnityEvent();
        public UnityEvent OffEvents = new UnityEvent();
        public bool isOn = true;

        void Start()
        {
            GetComponent<Button>().onClick.AddListener(AnimateSwitch);
        }

        public void SetValue(bool value)
        {
            isOn = value;
        }

        /// <summary>What a click does: flip the state, then raise the event of the new state.</summary>
        public void AnimateSwitch()
        {
            isOn = !isOn;
            if (isOn) OnEvents.Invoke(); else OffEvents.Invoke();
        }
    }
}
