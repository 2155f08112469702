/*
 * Shows a plain float and a free-text unit label on a result element, either animated or set at
 * once.
 */
using Core.UI.Element;
using Sensor;

namespace Core.Logic
{
    public class ResultFloatUnitInfoBehaviour : ResultInfoBehaviourBase
    {
        public float value;
        public string unit;

        public override void UpdateResultSetUI(ResultElement resultElement, bool isAnimated)
        {
            resultElement.SetUnit(unit);

            if (isAnimated)
            {
                resultElement.SetValueAnimated(value);
            }
            else
            {
                resultElement.SetValue(value);
            }
        }
    }
}
