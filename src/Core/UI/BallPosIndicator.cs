/*
 * Each frame, places this UI image over the on-screen position of the world-space ballPos as seen
 * by the main camera. The image is hidden when that point is behind the camera or outside the
 * view. The parent must be a RectTransform, because the position is computed in its local space.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core.UI
{
    public class BallPosIndicator : MonoBehaviour
    {
        public Vector3 ballPos;
        // Update is called once per frame
        void Update()
        {
            UpdatePosition();
        }

        public void UpdatePosition() {
            Transform canvas = transform.parent.GetComponent<Transform>();
            Vector3 viewPos = Camera.main.WorldToViewportPoint(ballPos);

            Transform indicator = GetComponent<Transform>();
            Image image = GetComponent<Image>();
            // Viewport x and y lie strictly between 0 and 1 on screen, and z greater than 0 means
            // the point is in front of the camera.
            if (viewPos.z > 0.0f && viewPos.x > 0.0f && viewPos.x < 1.0f && viewPos.y > 0.0f && viewPos.y < 1.0f)
            {
                image.enabled = true;
                indicator.localPosition = WorldToCanvasPosition(canvas as RectTransform, Camera.main, ballPos);
            }
            else
            {
                image.enabled = false;
            }
        }

        Vector2 WorldToCanvasPosition(RectTransform canvas, Camera camera, Vector3 position)
        {
            Vector2 temp = camera.WorldToScreenPoint(position);
            Vector2 result;

            // Convert the screenpoint to ui rectangle local point
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas, temp, null, out result);
            return result;
        }
    }
}
