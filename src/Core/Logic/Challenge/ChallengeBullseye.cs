using UnityEngine;

namespace Core.Logic.Challenge
{
    /// <summary>
    /// Target of the target mode: rings of equal width around a centre down the z axis, the
    /// innermost scoring most. Its children are the rings, innermost first.
    /// </summary>
    public class ChallengeBullseye : MonoBehaviour
    {
        [SerializeField] private int[] ringScores = { 10, 8, 6, 4, 2 };
        [SerializeField] private Color ringColor = Color.white;
        [SerializeField] private Color highlightColor = Color.red;

        private float radius;

        /// <summary>
        /// Distance to the centre in yards; the scene is in metres.
        /// </summary>
        public void SetPosition(int distYards)
        {
            transform.position = new Vector3(0, transform.position.y, (float)(distYards / Sensor.Distance.METER_2_YARD));
        }

        /// <summary>
        /// Outer diameter in yards.
        /// </summary>
        public void SetBullseyeWidth(int widthYards)
        {
            radius = (float)(widthYards / Sensor.Distance.METER_2_YARD) / 2;
            for (int i = 0; i < ringScores.Length; i++)
            {
                float ringRadius = radius * (i + 1) / ringScores.Length;
                transform.GetChild(i).localScale = new Vector3(ringRadius * 2, 1, ringRadius * 2);
            }
        }

        /// <summary>
        /// The ring a landing point lies in, 0 for the innermost, by its distance on the ground
        /// from the centre; -1 outside the target.
        /// </summary>
        public int GetContactRing(Vector3 pos)
        {
            Vector3 center = transform.position;
            float distance = new Vector2(pos.x - center.x, pos.z - center.z).magnitude;
            if (radius <= 0 || distance > radius)
            {
                return -1;
            }
            return Mathf.Min((int)(distance / radius * ringScores.Length), ringScores.Length - 1);
        }

        /// <summary>
        /// Points for a ring; a miss gives -1, the out-of-bounds mark that the leaderboard shows
        /// as OB (the challenge board shows 0 for it).
        /// </summary>
        public int GetScore(int ring)
        {
            return ring >= 0 && ring < ringScores.Length ? ringScores[ring] : -1;
        }

        public void Highlight(int ring)
        {
            if (ring >= 0 && ring < ringScores.Length)
            {
                SetRingColor(ring, highlightColor);
            }
        }

        public void UnHighLight()
        {
            for (int i = 0; i < ringScores.Length; i++)
            {
                SetRingColor(i, ringColor);
            }
        }

        private void SetRingColor(int ring, Color color)
        {
            transform.GetChild(ring).GetComponent<Renderer>().material.color = color;
        }
    }
}
