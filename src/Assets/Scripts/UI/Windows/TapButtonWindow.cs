/*
 * Opens this window only while the camera is at the Office view and reports the resources clicked
 * during each stay. Clicks add to a running count. Arriving at Office resets the count and opens
 * the window. Arriving anywhere else closes it and, once per stay, sends the count if it is above
 * zero. Starting a move to Office closes the window first.
 */
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
	public class TapButtonWindow : BaseWindow
	{
		private int currentResource = 0;
		private bool isSendedStats = false;

		void Start()
		{
			base.Start();
			GameController.ViewPathController.OnTransitionStart += OnTransitionStartCallback;
			GameController.ViewPathController.OnTransitionEnd += OnTransitionEndCallback;
			GameController.Player.OnClickedDetails += OnClickedDetails;
		}

		private void OnClickedDetails(int count)
		{
			currentResource += count;
		}

		void OnTransitionEndCallback(ViewPathType obj)
		{
			if (obj == ViewPathType.Office)
			{
				currentResource = 0;
				isSendedStats = false;
				WindowManager.WindowManager.Instance.Open(new OpenData(windowId, null), false);
			}
			else
			{
				if (!isSendedStats)
				{
					isSendedStats = true;
					if (currentResource > 0)
					{
						GAHelper.Instance.DesignEvent("ClickedResource_id", currentResource.ToString());
					}
				}

				WindowManager.WindowManager.Instance.Close(windowId, false);
			}
		}

		void OnTransitionStartCallback(ViewPathType obj)
		{
			if (obj == ViewPathType.Office)
			{
				WindowManager.WindowManager.Instance.Close(windowId, false);
			}
		}
	}
}
