/*
 * Abstract base for result cells, which are filled either through a ResultInfoBehaviourBase or
 * directly from a float.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Logic;

namespace Core.UI.Element
{
    public abstract class IResultElement : MonoBehaviour
    {
        public abstract void SetResultInfo(ResultInfoBehaviourBase resultInfoBehaviourBase, bool isAnimated);
        public abstract void SetValue(float newValue);
    }
}
