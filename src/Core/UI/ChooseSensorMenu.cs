/*
 * Menu that, on Start, stops the device screen from sleeping and looks up the sensor manager
 * through the service locator.
 */
using Core.Logic.Managers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Core.UI
{
    public class ChooseSensorMenu : Menu<ChooseSensorMenu>
    {
        private SensorMgr sensorMgr;
        private void Start()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            sensorMgr = ServiceLocator.Get<SensorMgr>();
        }
    }
}
