using Sensor;
using UnityEngine;

namespace Core.Logic.Challenge
{
    /// <summary>
    /// Fairway of longest drive: its two boundary lines, the first two children, stand half the
    /// width to each side of the centre line.
    /// </summary>
    public class ChallengeWidthRange : MonoBehaviour
    {
        public void SetRangeWidth(Distance.UNIT unit, int width)
        {
            float halfWidth = (float)Distance.InitValueAs(width, unit).TotalMeters / 2;
            Transform left = transform.GetChild(0);
            Transform right = transform.GetChild(1);
            left.localPosition = new Vector3(-halfWidth, left.localPosition.y, left.localPosition.z);
            right.localPosition = new Vector3(halfWidth, right.localPosition.y, right.localPosition.z);
        }
    }
}
