/*
 * Fills a score slot with three texts (header, body and unit), writing them to TextMeshPro or
 * legacy UI Text children as chosen by the serialized type.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;
using static Core.UI.ChallengeScoreSlot;

namespace Core.UI
{
    public class ChallengeScoreSlot : MonoBehaviour
    {
        [SerializeField]
        private TYPE type;
        /// <summary>
        /// Children 0, 1 and 2 must be header, body and unit in that order.
        /// </summary>
        public void Init(string header, string body, string unit)
        {
            switch (type)
            {
                case TYPE.TMP:
                    transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = header;
                    transform.GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().text = body;
                    transform.GetChild(2).GetComponent<TMPro.TextMeshProUGUI>().text = unit;
                    break;
                case TYPE.TEXT:
                    transform.GetChild(0).GetComponent<Text>().text = header;
                    transform.GetChild(1).GetComponent<Text>().text = body;
                    transform.GetChild(2).GetComponent<Text>().text = unit;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Set in the inspector to match the kind of text component the slot's children carry.
        /// </summary>
        private enum TYPE
        {
            TMP = 0,
            TEXT = 1,
        }
    }
}
