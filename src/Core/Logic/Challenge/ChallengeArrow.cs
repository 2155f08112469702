using UnityEngine;

namespace Core.Logic.Challenge
{
    /// <summary>
    /// Ground arrow of closest to pin: lies flat from a point toward the pin, as long as the
    /// distance between them.
    /// </summary>
    public class ChallengeArrow : MonoBehaviour
    {
        public void SetArrow(Vector3 from, Vector3 to)
        {
            gameObject.SetActive(true);
            Vector3 direction = to - from;
            direction.y = 0;
            transform.position = new Vector3(from.x, 0, from.z);
            if (direction.sqrMagnitude > 0)
            {
                transform.rotation = Quaternion.LookRotation(direction);
            }
            Vector3 scale = transform.localScale;
            scale.z = direction.magnitude;
            transform.localScale = scale;
        }
    }
}
