/*
 * Base for result items; each subclass overrides whichever of the two methods matches its UI
 * target, and calling one that is not overridden throws.
 */
using Core.UI.Element;
using TMPro;

namespace Core.Logic
{
    public abstract class ResultInfoBehaviourBase
    {
        public virtual void UpdateResultSetUI( ResultElement resultElement, bool isAnimated)
        {
            throw new System.Exception("UpdateResultSetUI does not have implementation");
        }

        public virtual void UpdateTextMeshProUI(TextMeshProUGUI textMeshProUGUI)
        {
            throw new System.Exception("UpdateTextMeshProUI does not have implementation");
        }
    }
}
