/*
 * Asks the player to confirm a profile choice: it shows that profile's info, an explanatory text
 * token and the matching local or cloud image. On OK it passes the data to the profile controller
 * and closes with a full reset.
 */
using global::UI.Components.SyncProfile;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows.WindowData;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
	public class ConfirmAccount : BaseWindow
	{
		private ConfirmAccountData _data;

		[SerializeField] private ProfileInfo _info;

		[SerializeField] private UILocale Info;
		[SerializeField] private string localInfo;
		[SerializeField] private string cloudInfo;

		[SerializeField] private Image _localImage;
		[SerializeField] private Image _cloudImage;

		public override void CreateWindow()
		{
			// WindowData must be a ConfirmAccountData. The type decides which profile snapshot
			// ProfileInfo shows, and a type that is neither Cloud nor Local leaves it
			// uninitialised.
			_data = WindowData as ConfirmAccountData;

			if (_data.type == ProfileType.Cloud)
			{
				_info.Init(_data.cloudData, _data.type);
			}
			if (_data.type == ProfileType.Local)
			{
				_info.Init(_data.localData, _data.type);
			}

			FillInfoText();

			FillButtons();
		}

		private void FillButtons()
		{
			// Both images are hidden first, so only the one matching the type is left visible.
			_localImage.gameObject.SetActive(false);
			_cloudImage.gameObject.SetActive(false);


			if (_data.type == ProfileType.Cloud)
			{
				_cloudImage.gameObject.SetActive(true);
			}

			if (_data.type == ProfileType.Local)
			{
				_localImage.gameObject.SetActive(true);
			}
		}

		private void FillInfoText()
		{
			// Any type other than Local uses the cloud text token.
			Info.SetNewToken(_data.type == ProfileType.Local ? localInfo : cloudInfo);
		}

		public void DiscardButton()
		{
			Close();
		}

		public void OkButton()
		{
			if (_data.type == ProfileType.Local)
			{
				GameController.ProfileController.SelectLocalData(_data.cloudData);
			}
			else
			{
				GameController.ProfileController.SelectCloudData(_data.cloudData);
			}

			CloseWithResetAll();
		}
	}
}
