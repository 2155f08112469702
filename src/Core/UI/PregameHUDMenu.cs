/*
 * Registers this menu in the service locator for as long as it exists, and opens the log reporter
 * from a button unless the reporter is already showing.
 */
using System;
using System.Collections.Generic;
using Core.Logic.Managers;
using Core.Logic.Practice;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using RotaryHeart.Lib.SerializableDictionary;

namespace Core.UI
{
	public class PregameHUDMenu : Menu<PregameHUDMenu>
	{
		[Serializable]
		public class String_RectTransform : SerializableDictionaryBase<string, RectTransform> { }

	
		[SerializeField] Reporter report = null;


		protected override void Awake()
		{
			ServiceLocator.Add(this);
			base.Awake();
		}


		protected override void OnDestroy()
		{
			ServiceLocator.Remove(this);
			base.OnDestroy();


        }


		public void ShowLogButtonPressed()
		{
			if(report.show) { return; }

			report.doShow();
		}
	}
}
