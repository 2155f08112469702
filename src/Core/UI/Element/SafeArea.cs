/*
 * Each frame, including in edit mode because of ExecuteAlways, stretches this RectTransform over
 * its parent and insets it by the device safe area. Pixel insets are converted to canvas units by
 * dividing by the CanvasScaler's x scale, and each side can be excluded. For example, with screen
 * height 2532, safe area y 102 and height 2385, and scale 3: bottom = 102 / 3 = 34, and top = (102
 * + 2385 − 2532) / 3 = −15.
 */
using UnityEngine;
using UnityEngine.UI;
using Dortevia;
using TMPro;

namespace Core.UI.Element
{
    [ExecuteAlways]
    public class SafeArea : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            // Update relies on the references cached here.
            PrepareComponent();
        }

        // Update is called once per frame
        void Update()
        {
            rectTransform.anchorMax = Vector2.one;
            rectTransform.anchorMin = Vector2.zero;

            float left = ignoreLeft ? 0 : Screen.safeArea.x;
            // Right and top come out zero or negative, which pulls offsetMax inward from the
            // parent's far edges.
            float right = ignoreRight ? 0 : Screen.safeArea.x + Screen.safeArea.width - Screen.width;
            float top = ignoreTop ? 0 : Screen.safeArea.y + Screen.safeArea.height - Screen.height;
            float bottom = ignoreBottom ? 0 : Screen.safeArea.y;
            rectTransform.offsetMin = new Vector2(left, bottom) / canvasScaleRectTransform.lossyScale.x;
            rectTransform.offsetMax = new Vector2(right, top) / canvasScaleRectTransform.lossyScale.x;
        }

        private void PrepareComponent()
        {
            if (rectTransform == null || canvasScaleRectTransform == null)
            {
                rectTransform = gameObject.GetComponent<RectTransform>();
                // Requires a CanvasScaler to be found above this object. The references are looked
                // up only while either one is still unset.
                canvasScaleRectTransform = transform.FindParentByComponent<CanvasScaler>().gameObject.GetComponent<RectTransform>();
            }
        }

        [SerializeField]
        private bool ignoreTop;
        [SerializeField]
        private bool ignoreBottom;
        [SerializeField]
        private bool ignoreLeft;
        [SerializeField]
        private bool ignoreRight;

        private RectTransform canvasScaleRectTransform;
        private RectTransform rectTransform;


    }
}
