/*
 * Lists the sensor boxes known to the golf sensor and connects to the chosen one. Init destroys
 * rows from any earlier opening and reads the sensor list. With auto-connect on, it connects to
 * the first box without showing the list; otherwise it builds one row per box from the template
 * and slides the body in. Choosing a row or pressing refresh hides the menu.
 */
using System.Collections.Generic;
using UnityEngine;
using Sensor;
using UnityEngine.UI.Extensions;
using Core.UI.Element;
using Core.Logic.Managers;

namespace Core.UI
{
    public class BoxConnectionList : Menu<BoxConnectionList>
    {
        [SerializeField]
        private RectTransform tfBody;

        [SerializeField]
        private GameObject boxElementTemplate;

        [SerializeField]
        private Transform tfContent;
        
        // List of box connection element UI
        private List<ConnectionElement> connectionElements = new List<ConnectionElement>();

        SensorMgr sensorMgr;
        SettingMgr settingMgr;

        private BoxInfo[] boxes;

        public static void Show() {
            Open();
            Instance.Init();
        }

        public void Hide() {
            DoAnimSlideOut(tfBody, false);
        }

        private void Init() {
            sensorMgr = ServiceLocator.Get<SensorMgr>();
            settingMgr = ServiceLocator.Get<SettingMgr>();

            ClearBoxData();
            boxes = sensorMgr.golfSensor.GetSensorList();
            if (settingMgr.settingInfo.isAutoConnect) {
                // Auto-connect always takes index 0, so an empty sensor list makes boxes[0] throw.
                OnBoxSelected(0);
            }
            else {
                SetBoxData();
                DoAnimSlideIn(tfBody, false);
            }
        }

        private void SetBoxData() {
            GameObject boxElement;

            int index = 0;
            foreach(BoxInfo box in boxes)
            {
                boxElement = Instantiate(boxElementTemplate, tfContent);
                boxElement.SetActive(true);

                ConnectionElement element = boxElement.GetComponent<ConnectionElement>();

                element.SetData(box, index);
                this.connectionElements.Add(element);

                // element is declared inside the loop, so each button's lambda captures its own
                // row and index.
                element.btnWifi.onClick.AddListener(() => { OnBoxSelected(element.index); });
                index++;
            }
        }

        private void ClearBoxData()
        {
            foreach (ConnectionElement element in this.connectionElements)
            {
                // Rows from an earlier Show are destroyed so reopening does not duplicate them.
                Destroy(element.gameObject);
            }
            this.connectionElements.Clear();

        }

        public void OnBoxSelected(int index)
        {
            sensorMgr.ConnectToSensor(boxes[index]);
            Hide();
        }

        public void OnRefreshPressed()
        {
            // Refresh starts a new search and hides the menu; the list is not rebuilt here.
            sensorMgr.golfSensor.FindSensor();
            Hide();
        }
    }
}
