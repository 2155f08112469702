/*
 * Writes a stored string into a TextMeshPro text; only this target is supported, so
 * UpdateResultSetUI throws from the base class.
 */
using TMPro;

namespace Core.Logic
{
    public class ResultStringInfoBehaviour : ResultInfoBehaviourBase
    {
        public string value;
        public override void UpdateTextMeshProUI(TextMeshProUGUI textMeshProUGUI)
        {
            textMeshProUGUI.text = value;
        }
    }
}
