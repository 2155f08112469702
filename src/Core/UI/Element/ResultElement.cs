/*
 * Shows one numeric result with a value text and an optional unit text, both looked up by child
 * name "value" and "unit" in Awake. currentValue always holds the number last shown, so it can be
 * read by ResultIndicatorElement. The one-argument setters pick their format from the value text's
 * tag: "Decimal" gives one decimal place, and anything else gives a whole number. The unit-aware
 * setters show whole numbers for MPH and one decimal place for any other unit. The animated forms
 * tween the value over one second using DOTween.
 */
using UnityEngine;
using UnityEngine.UI;
using Dortevia;
using TMPro;
using Core.Logic;
using DG.Tweening;
using Sensor;
using Lean.Localization;
using LeanLocalizedBehaviour = Lean.Localization.LeanLocalizedBehaviour;

namespace Core.UI.Element
{
    public class ResultElement : IResultElement
    {
        [ReadOnly]
        [SerializeField]
        private TextMeshProUGUI txtValue;
        [ReadOnly]
        [SerializeField]
        private TextMeshProUGUI txtUnit;
        [ReadOnly]
        [SerializeField]
        private LeanLocalizedTextMeshProUGUI leanLocalized;

        private float currentValue;
        public float value { get { return currentValue; } private set { currentValue = value; } }

        private void Awake()
        {
            // Found references replace the serialized ones. When a child is missing, the
            // serialized reference is kept.
            Transform txtValueTF = Utilities.FindDeepChildByName(this.transform, "value");
            if (txtValueTF)
            {
                txtValue = txtValueTF.GetComponent<TextMeshProUGUI>();
            }

            Transform txtUnitTF = Utilities.FindDeepChildByName(this.transform, "unit");
            if (txtUnitTF)
            {
                txtUnit = txtUnitTF.GetComponent<TextMeshProUGUI>();
                leanLocalized = txtUnitTF.GetComponent<LeanLocalizedTextMeshProUGUI>();
            }
        }

        //Set value with animation effect
        public void SetValueAnimated(float newValue)
        {

            // The tween starts from currentValue, which may be a midpoint of an earlier tween, and
            // writes each step back to currentValue. For example, with the "Decimal" tag, 12.46 is
            // shown as "12.5"; without it, it is shown as "12".
            DOVirtual.Float(currentValue, newValue, 1, v =>
            {

                currentValue = v;
                if (txtValue)
                {
                    if (txtValue.tag == "Decimal")
                    {
                        txtValue.text = v.ToString("0.0");
                    }
                    else
                    {
                        txtValue.text = v.ToString("0");
                    }
                }
            });
        }

        //Set value with animation effect
        public void SetValueAnimated(float newValue, Speed.UNIT unit)
        {

            DOVirtual.Float(currentValue, newValue, 1, v =>
            {

                currentValue = v;
                if (txtValue)
                {

                    // MPH values are rounded to an integer first. For example, 12.6 is shown as
                    // "13", while in other units it is shown as "12.6".
                    if (unit == Speed.UNIT.MPH)
                    {
                        txtValue.text = Mathf.RoundToInt(currentValue).ToString("0");
                    }
                    else
                    {
                        txtValue.text = currentValue.ToString("0.0");
                    }
                }
            });
        }

        //Instantly Set value 
        public override void SetValue(float newValue)
        {
            currentValue = newValue;
            if (txtValue)
            {
                if (txtValue.tag == "Decimal")
                {
                    txtValue.text = currentValue.ToString("0.0");
                }
                else
                {
                    txtValue.text = currentValue.ToString("0");
                }
            }
        }

        //Instantly Set value 
        public void SetValue(float newValue, Speed.UNIT unit)
        {
            currentValue = newValue;
            if (txtValue)
            {
                if (unit == Speed.UNIT.MPH)
                {
                    txtValue.text = Mathf.RoundToInt(currentValue).ToString("0");
                }
                else
                {
                    txtValue.text = currentValue.ToString("0.0");
                }
            }
        }


        //Set the unit of result  : like MPH / METER ...
        public void SetUnit(string unit)
        {
            // The localized component is preferred so the Lean localization keeps the label
            // translated. Without it, the translation is taken once and written as plain text.
            if (leanLocalized != null)
            {
                leanLocalized.TranslationName = unit;
            }
            else if (txtUnit != null)
            {
                txtUnit.text = LeanLocalization.GetTranslationText(unit);
            }
        }

        public override void SetResultInfo(ResultInfoBehaviourBase resultInfoBehaviourBase, bool isAnimated)
        {
            // Lets the behaviour decide how to fill this cell and whether to animate it.
            resultInfoBehaviourBase.UpdateResultSetUI(this, isAnimated);
        }
    }
}
