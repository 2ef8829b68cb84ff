/*
 * Displays one stored craft part, with its name, icon, tier and count, and a toggle. Changes to
 * the toggle are forwarded, together with the item itself, to a callback supplied by the owner.
 * UpdateState refreshes the labels for new data without touching the toggle.
 */
using System;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
	public class CarCraftStorageItem : MonoBehaviour
	{
		[SerializeField]
		private UILocale detailName;

		[SerializeField]
		private Image Icon;

		[SerializeField]
		private UILocale tierLabel;

		[SerializeField]
		private Toggle itemToggle;

		[SerializeField]
		private UILocale countLabel;

		private OneCustomResourceData data;

		private Action<bool, CarCraftStorageItem> checkToggle;

		public OneCustomResourceConfig Config
		{
			get
			{
				return this.data.data;
			}
		}

		public OneCustomResourceData Data
		{
			get
			{
				return this.data;
			}
		}

		public Toggle ItemToggle
		{
			get
			{
				return this.itemToggle;
			}
		}

		public void Init(OneCustomResourceData data, Action<bool, CarCraftStorageItem> toggleStateAction)
		{
			this.checkToggle = toggleStateAction;
			this.UpdateState(data);
			// The toggle is cleared after the labels are filled, so each Init starts unselected.
			this.itemToggle.isOn = false;
		}

		public void UpdateState(OneCustomResourceData data)
		{
			this.data = data;
			this.countLabel.SetParams(new object[]
			{
				data.count
			});
			this.detailName.SetNewToken(data.data.GetName());
			this.Icon.sprite = GameController.IconsManager.GetIcon(data.data.GetIcon());
			this.tierLabel.SetParams(new object[]
			{
				data.data.tier
			});
		}

		/// <summary>
		/// Passing this item along lets one callback serve a whole list of items.
		/// </summary>
		public void ChangeToggleValue(bool value)
		{
			this.checkToggle.SafeInvoke(value, this);
		}
	}
}
