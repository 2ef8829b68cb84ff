/*
 * Bubble data carrying craft process items; the single-item constructor wraps its item in a new
 * list, and the list constructor keeps the list it is given.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData.Craft;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.BubbleManager
{
	public class CraftBubbleData : BubbleData
	{
		private List<ProcessItem> process;

		public CraftBubbleData (ProcessItem process)
		{
			this.process = new List<ProcessItem> ();
			this.process.Add(process);
		}
		
		public CraftBubbleData (List<ProcessItem> process)
		{
			this.process = process;
		}

		public List<ProcessItem> Process
		{
			get { return process; }
		}

	}
}
