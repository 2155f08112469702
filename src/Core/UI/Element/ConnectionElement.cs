/*
 * Fills one list-row widget from either a scanned Wi-Fi network or a box entry, and stores the
 * row's position in index. A Wi-Fi row shows the network name, the first word of its security
 * type, and a stepped signal bar.
 */
using Sensor;
using UnityEngine;
using UnityEngine.UI;

namespace Core.UI.Element
{
    public class ConnectionElement : MonoBehaviour
    {
        public int index;
        [SerializeField]
        public Text wifiName;
        [SerializeField]
        public Text type;
        [SerializeField]
        public Image level;
        [SerializeField]
        public Button btnWifi;

        public void SetData(WifiNetwork wifi, int _index)
        {
            index = _index;

            wifiName.text = wifi.SSIDName;
            // Only the text before the first space is shown, so "WPA2 Personal" shows "WPA2". A
            // value with no space is shown whole.
            type.text = wifi.securityType.Split(' ')[0];
            // The signal level maps to five fill steps by lower bound: 75 gives 0.8, 40 gives 0.5,
            // and 19.9 gives 0.
            if (wifi.signalLevel >= 80.0f)
            {
                level.fillAmount = 1.0f;
            }
            else if (wifi.signalLevel >= 60.0f)
            {
                level.fillAmount = 0.8f;
            }
            else if (wifi.signalLevel >= 40.0f)
            {
                level.fillAmount = 0.5f;
            }
            else if (wifi.signalLevel >= 20.0f)
            {
                level.fillAmount = 0.2f;
            }
            else
            {
                level.fillAmount = 0.0f;
            }
        }
        /// <summary>
        /// Box rows set only index and name, so type and level keep whatever they showed before.
        /// </summary>
        public void SetData(BoxInfo box, int _index)
        {
            index = _index;
            wifiName.text = box.name;
        }
    }
}
