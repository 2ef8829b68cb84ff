/*
 * Shows a close label when the time-based energy resource is full, or otherwise a countdown to
 * reaching a target count. InitButton stores the count and model, and the component then redraws
 * on every GameController UpdateAction while enabled.
 */
using System;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using UnityEngine;

namespace Assets.Scripts.UI.Components.Bank
{
	public class CloseEnergyBank : MonoBehaviour
	{
		private void OnEnable()
		{
			// The subscription lasts only between OnEnable and OnDisable, so a hidden button does
			// not redraw. FillButton reads _model, so InitButton must run before the first update
			// tick.
			GameController.instance.UpdateAction += new Action(this.OnUpdateAction);
		}

		public void InitButton(int count)
		{
			this.count = count;
			this._model = GameController.ResourceController.GetTimeModel(TypeResources.Energy);
			this.FillButton();
		}

		private void FillButton()
		{
			if (this._model.IsFull())
			{
				this.closeLabel.SetActive(true);
				this.timeContainer.SetActive(false);
			}
			else
			{
				this.closeLabel.SetActive(false);
				this.timeContainer.SetActive(true);
				// A new converter is built on each redraw from the model's remaining time to reach
				// count.
				this.timeConverter = new TimeConverter(this._model.GetTimeToCount(this.count));
				this.timeLabel.SetParams(new object[]
				{
					this.timeConverter.Hours,
					this.timeConverter.Minutes,
					this.timeConverter.Seconds
				});
			}
		}

		private void OnUpdateAction()
		{
			this.FillButton();
		}

		private void OnDisable()
		{
			GameController.instance.UpdateAction -= new Action(this.OnUpdateAction);
		}

		[SerializeField]
		private UILocale timeLabel;

		[SerializeField]
		private GameObject closeLabel;

		[SerializeField]
		private GameObject timeContainer;

		private TimeResourceModel _model;

		private int count;

		private TimeConverter timeConverter;
	}
}
