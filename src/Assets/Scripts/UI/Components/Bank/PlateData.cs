/*
 * Base data for bank plates: icon key, pack id, and callbacks that the plates clear or invoke.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.Bank
{
	public class PlateData
	{
		public string icon;

		public int id;

		public Action<bool> savedState;

		public Action ClickAction;

		public Action CompletePayment;
	}
}
