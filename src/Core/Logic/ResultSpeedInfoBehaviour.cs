/*
 * Shows a speed converted to the chosen unit, with the enum name as its label, and also passes the
 * unit on to the element's value setters.
 */
using Core.UI.Element;
using Sensor;

namespace Core.Logic
{
    public class ResultSpeedInfoBehaviour : ResultInfoBehaviourBase
    {
        public Speed value;
        public Speed.UNIT unit;

        public override void UpdateResultSetUI(ResultElement resultElement, bool isAnimated)
        {
            resultElement.SetUnit(unit.ToString());

            if (isAnimated)
            {
                resultElement.SetValueAnimated((float)value.GetValueAs(unit), unit);
            }
            else
            {
                resultElement.SetValue((float)value.GetValueAs(unit), unit);
            }
        }
    }
}
