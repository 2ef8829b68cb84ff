/*
 * Shows the state of one car craft slot in a bubble and lets a click act on it. The slot comes
 * from CarCraftBubbleData and is looked up again when its slot id changes. Each frame the text
 * switches between the ready-for-craft, countdown and car-ready tokens.
 */
using System;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData.Craft;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;

namespace Assets.Scripts.UI.BubbleManager
{
	class CarCraftBubble : Bubble
	{
		[SerializeField]
		UILocale
			textBox;

		[SerializeField]
		string
			readyForCraftToken;


		[SerializeField]
		string
			inProcessToken;

		[SerializeField]
		string
			carReadyToken;

		CarCraftBubbleData
			data;

		Game.UserData.Craft.OneCarCraftData
			currentCraftData;
		
		public override void CreateBubble ()
		{
			data = (CarCraftBubbleData)bubbleData;
			currentCraftData = GameController.UserData.carCraftData.craftData [data.slotID];
			// The lookup indexes craftData by slotID and is repeated in SlotIDChangedCallback
			// whenever the data reports a new slot.
			data.OnSlotIDChanged += SlotIDChangedCallback;
		}

		private void SlotIDChangedCallback()
		{
			currentCraftData = GameController.UserData.carCraftData.craftData [data.slotID];
		}

		void Update ()
		{
			// Keeps the bubble facing the camera as in the base class.
			base.Update ();
		
			if (!currentCraftData.isInCraft)
			{
				textBox.SetNewToken (readyForCraftToken);
				
			} else
				if (currentCraftData.targetCraftTime >= GameController.CurrentUnixTime)
				{
					textBox.SetNewToken (inProcessToken);
				
					int
						hours = 0;
					int
						minutes = 0;
					int
						seconds = 0;

					int
						period = currentCraftData.targetCraftTime - GameController.CurrentUnixTime;
					TimeSpan
						timeSpan = TimeSpan.FromSeconds ((double)period);
				
					// Days fold into hours: 90061 seconds left gives 25 hours, 1 minute and 1
					// second.
					hours = timeSpan.Hours + 24 * timeSpan.Days;
					minutes = timeSpan.Minutes;
					seconds = timeSpan.Seconds;
				
					textBox.SetParams (new object[] {
					hours, 
					minutes,       
					seconds
				});

				} else
				{
					textBox.SetNewToken (carReadyToken);
				}

		}

		/// <summary>
		/// When targetCraftTime equals the current time, neither branch runs, so the click does
		/// nothing until that time has passed.
		/// </summary>
		public void OnClick()
		{
			if (!currentCraftData.isInCraft)
			{
				WindowManager.WindowManager.Instance.Open(new OpenData(
				                                             WindowManager.WindowId.CarCraft, new CarCraftWindowData(){
				                                             id = data.slotID}), false);
			} else
			if (currentCraftData.targetCraftTime < GameController.CurrentUnixTime)
			{
				GameController.CarCraftController.GetCarFromSlot(data.slotID);
			}
		}

	}
}
