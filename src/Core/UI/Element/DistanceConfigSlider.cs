/*
 * Wraps a titled slider whose rounded value is shown as a percentage. The percentage text is
 * refreshed only when OnValueChanged runs, not by Init, SetValue or OnAddValue themselves.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.UI.Element
{
    public class DistanceConfigSlider : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI txtRange;
        [SerializeField] private Slider slider;
        [SerializeField] private TextMeshProUGUI txtValue;

        public void Init(string title, int value)
        {
            txtRange.text = title;
            slider.value = value;
        }

        public void OnAddValue(float value)
        {
            // Steps are clamped to 0–200. Init and SetValue apply no clamp beyond the slider's own
            // range.
            slider.value = Mathf.Clamp(slider.value + value, 0, 200);
        }

        public int GetValue()
        {
            // Rounds to the nearest whole number, so 87.6 reads back as 88.
            return Mathf.RoundToInt(slider.value);
        }

        public void SetValue(float value)
        {
            slider.value = value;
        }

        public void OnValueChanged()
        {
            txtValue.text = string.Format("{0}%", GetValue());
        }
    }
}
