/*
 * Wizard for choosing how the sensor box connects. It uses a list of step objects, and only the
 * one at stepIdx is active. The router path moves one step at a time; direct mode jumps to step 3,
 * and Back from step 3 returns to step 0. A scan waits for NETWORK_SCAN_DONE, which rebuilds the
 * wifi list. Choosing a network and pressing connect sends its config and shows a processing
 * button with a delayed spinner. Completion or disconnect events close the menu; the sensor
 * handler is added in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Core.Logic.Managers;
using Core.UI.Element;
using Sensor;
using DG.Tweening;
using Lean.Localization;

namespace Core.UI
{
	public class NetworkConfigMenu : Menu <NetworkConfigMenu> {

		SensorMgr sensorMgr;

		[SerializeField] GameObject goBtnBack;
		[SerializeField] List<GameObject> stepGameobjects;
		[SerializeField] InputField fieldPassword;
		[SerializeField] Button btnScanNetwork;
		[SerializeField] TextMeshProUGUI txtStatus;
		[SerializeField] Color colorDirect;
		[SerializeField] Color colorNetwork;
		[SerializeField] Color colorUSB;
		[SerializeField] Image imgStatus;

		[SerializeField] GameObject btnProcessing;

		[SerializeField] List<GameObject> wifi;
		[SerializeField] GameObject wifiList;
		[SerializeField] GameObject wifiElementTemplate;
		[SerializeField] Transform tfContent;
		[SerializeField] Button btnSelectedNetwork;
		[SerializeField] GameObject btnDirectConnectEnable;
		[SerializeField] GameObject btnDirectConnectDisable;
		[SerializeField] GameObject LoadingCircle;

		WifiNetwork[] wifiNetworks;
		/// <summary>
		/// Index into both wifiNetworks and connectionElements, which are built in the same order.
		/// </summary>
		int networkSelected;
		/// <summary>
		/// Step 0 is the first step; step 3 is the direct-mode step.
		/// </summary>
		int stepIdx;
		Tween loadingTween;

		List<ConnectionElement> connectionElements = new List<ConnectionElement>();

		void Start()
		{
			sensorMgr = ServiceLocator.Get<SensorMgr>();

			stepIdx = 0;
			PrepareStep();

			UpdateStatus();
			sensorMgr.golfSensor.onSensorEvent += GolfSensor_onSensorEvent;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Killing the tween stops the endless loop from rotating LoadingCircle after the menu
			// is destroyed.
			loadingTween?.Kill();
			sensorMgr.golfSensor.onSensorEvent -= GolfSensor_onSensorEvent;
		}

		void GolfSensor_onSensorEvent(object sender, SensorEventType e)
		{
			Debug.Log(string.Format("GolfSensor_onSensorEvent {0}", e));
			switch (e)
			{
				case SensorEventType.BOXDATA_DONE:
					UpdateStatus();
					break;
				case SensorEventType.NETWORK_SCAN_DONE:
					// Scan results: hide the waiting overlay, show the list, rebuild its rows and
					// allow scanning again.
					ResultWaitingMenu.Instance.Hide();
					ShowWifiList();
					SetWifiData();
					btnScanNetwork.interactable = true;
					break;
				case SensorEventType.CONNECT_DONE:
				case SensorEventType.BOXDATA_UPDATE_DONE:
				case SensorEventType.TRIGGER_DONE:
				// Any of these completions ends the processing state and closes the menu.
				case SensorEventType.DATA_DONE:
					btnProcessing.gameObject.SetActive(false);
					Close();
					break;
				case SensorEventType.DISCONNECT_DONE:
					if (ResultWaitingMenu.Instance != null)
						ResultWaitingMenu.Instance.Hide();
					btnProcessing.gameObject.SetActive(false);
					Close();
					break;
			}
		}

		void UpdateStatus()
		{
			switch (sensorMgr.GetConnectionType())
			{
				// Unknown resets the image to white and leaves the status text as it was.
				case BoxConnectionType.CONNECTION_UNKNOWN:
					imgStatus.color = Color.white;
					break;

				case BoxConnectionType.CONNECTION_DIRECT_MODE:
					txtStatus.GetComponent<LeanLocalizedTextMeshProUGUI>().TranslationName = "DIRECT_MODE";
					imgStatus.color = colorDirect;
					break;

				case BoxConnectionType.CONNECTION_NETWORK_MODE:
					txtStatus.GetComponent<LeanLocalizedTextMeshProUGUI>().TranslationName = "NETWORK_MODE";
					imgStatus.color = colorNetwork;
					break;

				case BoxConnectionType.CONNECTION_USB_MODE:
					txtStatus.GetComponent<LeanLocalizedTextMeshProUGUI>().TranslationName = "USB_MODE";
					imgStatus.color = colorUSB;
					break;

				default:
					break;
			}
		}

		void PrepareStep()
		{
			for (int i = 0; i < stepGameobjects.Count; i++)
			{
				// At most one step is active; a stepIdx outside the list hides all of them.
				stepGameobjects[i].SetActive(i == stepIdx);
			}
			goBtnBack.SetActive(stepIdx > 0);
		}

		public void BackStepBtnPressed()
		{
			// Step 3 is reached only through DirectModePressed, so Back goes straight to step 0
			// rather than step 2.
			if(stepIdx == 3)
			{
				stepIdx = 0;
			}
			else
			{
				stepIdx--;
			}
			PrepareStep();
		}

		public void DirectModePressed()
		{
			stepIdx = 3;

			// Exactly one of the two buttons shows: enable when the box is not in direct mode,
			// disable when it already is.
			btnDirectConnectEnable.SetActive(sensorMgr.GetConnectionType() != BoxConnectionType.CONNECTION_DIRECT_MODE);
			btnDirectConnectDisable.SetActive(sensorMgr.GetConnectionType() == BoxConnectionType.CONNECTION_DIRECT_MODE);

			PrepareStep();
		}

		public void ConnectDirectModePressed()
		{
			sensorMgr.golfSensor.SetDirectMode();
			ShowProcessingButton();
		}

		public void RouterModePressed()
		{
			stepIdx += 1;
			PrepareStep();
		}

		public void NetworkWizardPressed()
		{
			stepIdx += 1;
			PrepareStep();
		}

		public void ScanNetworkPressed()
		{
			sensorMgr.golfSensor.ScanNetwork();
			btnScanNetwork.interactable = false;
			ResultWaitingMenu.Open();
		}

		public void ConnectNetworkPressed()
		{
			// This needs a finished scan, because wifiNetworks is filled only in SetWifiData. The
			// index comes from OnWifiSelect or from the rescan match.
			NetworkConfigType networkConfigType = wifiNetworks[networkSelected].GetNetworkConfigType(sensorMgr.currentBoxInfo);
			networkConfigType.password = fieldPassword.text;
			// An empty field is sent as the fixed string below rather than as an empty password.
			if (networkConfigType.password.Length == 0)
			{
				networkConfigType.password = "---------";
			}
			// The router config is sent first, then the switch to network mode.
			sensorMgr.golfSensor.SetRouterNetworkMode(networkConfigType);
            sensorMgr.golfSensor.SetNetworkMode();
            
			ShowProcessingButton();
		}

		public void CantConnectPressed()
		{
			CantConnectFAQMenu.Open();
		}

		public void OnToggleShowPW(Toggle toggle)
		{
			if(toggle.isOn)
			{
				fieldPassword.contentType = InputField.ContentType.Standard;
				// Activating the field again keeps focus on it with the new content type.
				fieldPassword.ActivateInputField();
			}
			else
			{
				fieldPassword.contentType = InputField.ContentType.Password;
				fieldPassword.ActivateInputField();
			}
		}

		public void HowConnectWifiPressed()
		{
			HowConnectWifiMenu.Open();
		}

		#region scan network
		public void OnWifiSelect(int index)
		{
			// The button label stores the chosen name, which SetWifiData later matches to keep the
			// selection.
			btnSelectedNetwork.GetComponentInChildren<Text>().text = connectionElements[index].wifiName.text;
			networkSelected = index;

			CloseWifiList();
		}

		void ClearWifiData()
		{
			// Old rows are destroyed before each rebuild, so the list holds only the latest scan.
			foreach (ConnectionElement ce in connectionElements)
			{
				Destroy(ce.gameObject);
			}
			connectionElements.Clear();
		}

		void SetWifiData()
		{
			ClearWifiData();
			wifiNetworks = sensorMgr.golfSensor.GetNetworkScanned();
			// A rescan keeps the network shown on the button where it is still listed, else the first.
			networkSelected = Mathf.Max(0, System.Array.FindIndex(wifiNetworks, n => n.SSIDName == btnSelectedNetwork.GetComponentInChildren<Text>().text));

			GameObject go;
			int i = 0;
			foreach (WifiNetwork network in wifiNetworks)
			{
				go = Instantiate(wifiElementTemplate, tfContent);
				go.SetActive(true);
				ConnectionElement element = go.GetComponent<ConnectionElement>();
				// i follows the array order, so a row's position matches its entry in
				// wifiNetworks.
				element.SetData(network, i);
				connectionElements.Add(element);

				element.btnWifi.onClick.AddListener(()=>
				{
					// element.index is read when the row is clicked, not when the listener is
					// added.
					OnWifiSelect(element.index);
				});
				i++;
			}
		}

		public void ShowWifiList()
		{
			wifiList.SetActive(true);
		}

		public void CloseWifiList()
		{
			wifiList.SetActive(false);
		}
		#endregion

		void ShowProcessingButton()
		{
			btnProcessing.gameObject.SetActive(true);
			StartCoroutine(ShowLoadingCircle());
		}

		IEnumerator ShowLoadingCircle()
		{
			// The circle appears only if processing lasts longer than one second.
			yield return new WaitForSeconds(1);
			LoadingCircle.SetActive(true);

			// Steps 0 to 16 over one second, cast to int, turn the circle in 22.5 degree ticks; 16
			// ticks make one full turn and it loops until the menu goes or connect is pressed again.
			loadingTween?.Kill();
			loadingTween = DOTween.To(x => {
				LoadingCircle.transform.rotation = Quaternion.Euler(0, 0, (int)x * 22.5f);
			}, 0, 16, 1)
			.SetLoops(-1);

		}
	}

}
