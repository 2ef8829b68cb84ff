/*
 * Window whose Start, after running BaseWindow's Start, asks WindowManager to open the
 * MainLeftButtonsWindow id, and which has no other behavior.
 */
using Assets.Scripts.Game.CameraController;
using static Assets.Scripts.Game.Logic.GameController;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Windows.WindowData;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.WindowManager;

namespace Assets.Scripts.UI.Windows
{
	public class MainLeftButtonWindow : BaseWindow
	{
		private void Start()
		{
			base.Start();
			WindowManager.WindowManager.Open(WindowId.MainLeftButtonsWindow);
		}
	}
}
