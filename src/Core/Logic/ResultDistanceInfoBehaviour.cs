/*
 * Shows a distance result, converted to the chosen unit and cast to float, on a result element,
 * with or without animation.
 */
using Core.UI.Element;
using Sensor;

namespace Core.Logic
{
    public class ResultDistanceInfoBehaviour : ResultInfoBehaviourBase
    {
        public Distance value;
        public Distance.UNIT unit;

        public override void UpdateResultSetUI(ResultElement resultElement, bool isAnimated)
        {
            switch (unit)
            {
                // Only meters and yards set a unit label; any other unit leaves the element's
                // label as it was.
                case Distance.UNIT.METER:
                    resultElement.SetUnit("METERS");
                    break;
                case Distance.UNIT.YARD:
                    resultElement.SetUnit("YARDS");
                    break;
            }

            if (isAnimated)
            {
                resultElement.SetValueAnimated((float)value.GetValueAs(unit));
            }
            else
            {
                resultElement.SetValue((float)value.GetValueAs(unit));
            }
        }
    }
}
