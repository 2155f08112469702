/*
 * Each frame, reads the sibling ResultElement's value and poses a graphic according to the chosen
 * TYPE, so animated value tweens appear live. Launch degree rotates two containers by the absolute
 * value. The radial types set fill to the absolute value divided by radialMax; for example, −30
 * with radialMax 100 gives 0.3. The indicator variant turns that fill into an angle: 0.3 × 360 =
 * 108, applied as −108°. Side spin flips an arrow for negative values, and side degree shows
 * either the positive or the negative child and rotates it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core.UI.Element
{
    [RequireComponent(typeof(ResultElement))]
    public class ResultIndicatorElement : MonoBehaviour
    {
        // Update is called once per frame
        void Update()
        {
            float absValue = Mathf.Abs(GetComponent<ResultElement>().value);
            float rawValue = GetComponent<ResultElement>().value;

            switch (type)
            {
                // Unknown TYPE values fall through to NONE and leave every graphic untouched.
                default:
                case TYPE.NONE:

                    break;
                case TYPE.LAUNCH_DEGREE:
                    // The absolute value is used, so negative and positive launch angles are shown
                    // the same way.
                    tfRotateContainer.localRotation = Quaternion.Euler(new Vector3(0, 0, absValue));
                    tfIndicatorContainer.localRotation = Quaternion.Euler(new Vector3(0, 0, absValue));
                    break;
                case TYPE.RADIAL_FILLER:
                    imgRadialFiller.fillAmount = absValue / radialMax;
                    break;
                case TYPE.RADIAL_FILLER_WTH_INDICATOR:
                    imgRadialFiller.fillAmount = absValue / radialMax;
                    // Uses the fill amount the Image stores, which Unity keeps between 0 and 1, so
                    // values above radialMax stop the needle at a full turn.
                    float angle = Mathf.Clamp(imgRadialFiller.fillAmount * 360, 0, 360);
                    tfIndicatorContainer.localRotation = Quaternion.Euler(new Vector3(0, 0, -angle));
                    break;
                case TYPE.SIDE_SPIN:
                    imgRadialFiller.fillAmount = Mathf.Abs(rawValue) / radialMax;
                    if (rawValue < 0)
                    {
                        imgArrow.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                    }
                    else
                    {
                        imgArrow.localRotation = Quaternion.Euler(Vector3.zero);
                    }
                    break;
                case TYPE.SIDE_DEGREE:
                    tfIndicatorContainer.localRotation = Quaternion.Euler(new Vector3(0, 0, -absValue));
                    // The sign picks which child is visible, while the rotation uses only the
                    // magnitude.
                    if (rawValue < 0)
                    {
                        tfPositive.gameObject.SetActive(false);
                        tfNegative.gameObject.SetActive(true);
                        tfNegative.GetChild(0).localRotation = Quaternion.Euler(new Vector3(0, 0, absValue));
                    }
                    else
                    {
                        tfPositive.gameObject.SetActive(true);
                        tfNegative.gameObject.SetActive(false);
                        tfPositive.GetChild(0).localRotation = Quaternion.Euler(new Vector3(0, 0, absValue));
                    }
                    break;
            }

        }

        public enum TYPE
        {
            NONE = 0,
            LAUNCH_DEGREE,
            RADIAL_FILLER,
            SIDE_SPIN,
            SIDE_DEGREE,
            RADIAL_FILLER_WTH_INDICATOR,
        }

        [SerializeField] private TYPE type;
        [SerializeField] private Transform tfRotateContainer;
        [SerializeField] private Transform tfIndicatorContainer;
        [SerializeField] private int radialMax;
        [SerializeField] private Image imgRadialFiller;
        [SerializeField] private Transform imgArrow;

        [SerializeField] private Transform tfNegative;
        [SerializeField] private Transform tfPositive;
    }
}
