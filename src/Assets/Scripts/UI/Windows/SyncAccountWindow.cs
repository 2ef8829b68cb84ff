/*
 * Lets the player choose between the local profile and the cloud profile carried in the window
 * data. CreateWindow reads SyncAccountData from WindowData and fills both profile panels. Picking
 * either panel opens ConfirmAccount with both profiles and the chosen side.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.Windows.WindowData;
using Assets.Scripts.UI.WindowManager;
using UI.Components.SyncProfile;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
	public class SyncAccountWindow : BaseWindow
	{
		private SyncAccountData _data;
		[SerializeField]
		private ProfileInfo _localInfo;
		[SerializeField]
		private ProfileInfo _cloudInfo;

		void Awake()
		{
			_localInfo.OnSelect += SelectLocal;
			_cloudInfo.OnSelect += SelectCloud;
		}

		void SelectCloud()
		{
			WindowManager.WindowManager.Open(WindowId.ConfirmAccount, new ConfirmAccountData()
			{
				cloudData = _data.cloudData,
				localData = GameController.UserData,
				type = ProfileType.Cloud
			});
		}
		void SelectLocal()
		{
            WindowManager.WindowManager.Open(WindowId.ConfirmAccount, new ConfirmAccountData()
			{
				cloudData = _data.cloudData,
				localData = GameController.UserData,
				type = ProfileType.Local
			});
		}
		public override void CreateWindow()
		{
			// _data must be set here before any select handler runs, since both handlers read
			// _data.cloudData.
			_data = WindowData as SyncAccountData;
			InitContainers();
		}

		private void InitContainers()
		{
			_localInfo.Init(GameController.UserData, ProfileType.Local);
			_cloudInfo.Init(_data.cloudData, ProfileType.Cloud);
		}
	}
}
