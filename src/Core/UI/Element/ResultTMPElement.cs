/*
 * Shows a text result. SetResultInfo copies the string value of a ResultStringInfoBehaviour into
 * the attached TextMeshProUGUI and into the public value field. Numeric updates through SetValue
 * are ignored.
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
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class ResultTMPElement : IResultElement
    {
        public string value;

        //Instantly Set value 
        public override void SetResultInfo(ResultInfoBehaviourBase resultInfoBehaviourBase, bool isAnimated)        
        {
            // Any other ResultInfoBehaviourBase makes the cast yield null, and reading its value
            // then throws.
            GetComponent<TextMeshProUGUI>().text = (resultInfoBehaviourBase as ResultStringInfoBehaviour).value;
            value = (resultInfoBehaviourBase as ResultStringInfoBehaviour).value;
        }

        public override void SetValue(float newValue)
        {
        }
    }
}
