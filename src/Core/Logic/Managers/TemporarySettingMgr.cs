using UnityEngine;

namespace Core.Logic.Managers
{
    /// <summary>
    /// One-shot navigation flags that live across scene loads and are not saved: set before
    /// leaving a challenge, consumed by PregameMenuManager on the next pregame start.
    /// </summary>
    public class TemporarySettingMgr : MonoBehaviour
    {
        public bool isMoveToPreChallenge;
        public bool isMoveToChallenge;

        void Awake()
        {
            ServiceLocator.Add<TemporarySettingMgr>(this);
        }

        void OnDestroy()
        {
            ServiceLocator.Remove<TemporarySettingMgr>(this);
        }
    }
}
