/*
 * A bubble holding the craft process items it was given, which its button moves into the
 * inventory.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData.Craft;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.BubbleManager
{
	public class CraftBubble : Bubble
	{
		private List<ProcessItem> process;

		bool
			isGetDetail;
		
		public override void CreateBubble()
		{
			process = (bubbleData as CraftBubbleData).Process;
			isGetDetail = false;
			DrawBubble ();
		}

		public void UpdateData(List<ProcessItem> items)
		{
			process = items;
			DrawBubble ();
		}

		private void DrawBubble()
		{

		}
		
		/// <summary>
		/// The flag blocks repeat presses; the first item that fails to move stops the loop and
		/// clears the flag, so a later press retries from the start.
		/// </summary>
		public void GetButtonListener()
		{
			if (isGetDetail || process == null)
			{
				return;
			}
			isGetDetail = true;
			for (int i = 0; i < process.Count; i++)
			{
				if (!GameController.CraftPlaceController.MoveToInventory(process[i]))
				{
					isGetDetail = false;
					return;
				}
			}
		}

		public override void Destroy ()
		{
		}
	}
}
