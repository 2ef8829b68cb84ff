/*
 * MessageBoxWindowData carries localization keys, parameters, button flags, a price, a reward, an
 * icon name and callbacks. MessageBox reads it in CreateWindow to set texts, toggle buttons and
 * draw resources. Each button handler runs its matching callback and closes the window, though
 * some close before the callback and some after. The close callback can fire from OnCloseClick or
 * from Destroy, and is cleared after its first run so it fires once. With no window data, a
 * default instance is stored so the handlers can still check callbacks.
 */
using System;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
	class MessageBoxWindowData : BaseWindowData
	{
		public string headerKey = "MESSAGE_BOX_DEFAULT_HEADER";
		public string bodyKey = "MESSAGE_BOX_DEFAULT_BODY";
		public object[] headerParams;
		public object[] bodyParams;
		public bool isAlert;
		public bool needOKButton = true;
		public string textOK = "MESSAGE_BOX_DEFAULT_OK";
		public bool needOK2Button;
		public string textOK2 = "MESSAGE_BOX_DEFAULT_OK";
		public bool needMoneyButton;
		public string textCancel = "MESSAGE_BOX_DEFAULT_Cancel";
		public string textMoney = "MESSAGE_BOX_DEFAULT_Money";
		/// <summary>
		/// The count of -1 is drawn as-is, because CreateWindow draws the price even when the money
		/// button is hidden.
		/// </summary>
		public UseResource price = new UseResource() { type = TypeResources.Money, count = -1 };
		public bool needCancleButton;
		public bool needVideoButton;
		public bool needRewarContainer;
		public UseResource reward = new UseResource(){type = TypeResources.Credits, count = 0};
		
		public Action OnOKClick;
		public Action OnOK2Click;
		public Action OnCancelClick;
		public Action OnCloseClick;
		public Action OnMoneyClick;
		public Action OnVideoClick;
		public string customIconName;
		/// <summary>
		/// When true, the close button is hidden and clicking outside no longer closes the box.
		/// </summary>
		public bool unClosedBox;
	}

	class MessageBox : BaseWindow
	{
		[SerializeField] private UILocale header;
		[SerializeField] private UILocale body;
		[SerializeField] private GameObject alertSign;
		[SerializeField] private GameObject okButton;
		[SerializeField] private UILocale okButtonText;
		[SerializeField] private GameObject ok2Button;
		[SerializeField] private UILocale ok2ButtonText;
		[SerializeField] private GameObject moneyButton;
		[SerializeField] private UILocale moneyButtonText;
		[SerializeField] private GameObject cancelButton;
		[SerializeField] private UILocale cancelButtonText;
		[SerializeField] private GameObject videoButton;
		[SerializeField] private BaseResourceDrawer priceContainer;
		[SerializeField] private Image customIcon;
		[SerializeField] private BaseResourceDrawer rewardResource;
		[SerializeField] private GameObject rewardContainer;
		[SerializeField] private GameObject closeButton;

		private MessageBoxWindowData messageBoxData;

		public override void CreateWindow()
		{
			if (WindowData != null)
			{
				messageBoxData = (MessageBoxWindowData)WindowData;

				header.SetNewToken(messageBoxData.headerKey);
				header.SetParams(messageBoxData.headerParams);
				body.SetNewToken(messageBoxData.bodyKey);
				body.SetParams(messageBoxData.bodyParams);

				alertSign.SetActive(messageBoxData.isAlert);

				okButton.SetActive(messageBoxData.needOKButton);
				okButtonText.SetNewToken(messageBoxData.textOK);

				ok2Button.SetActive(messageBoxData.needOK2Button);
				ok2ButtonText.SetNewToken(messageBoxData.textOK2);

				moneyButton.SetActive(messageBoxData.needMoneyButton);
				moneyButtonText.SetNewToken(messageBoxData.textMoney);

				priceContainer.Draw(messageBoxData.price);

				cancelButton.SetActive(messageBoxData.needCancleButton);
				cancelButtonText.SetNewToken(messageBoxData.textCancel);

				videoButton.SetActive(messageBoxData.needVideoButton);

				if (messageBoxData.needRewarContainer)
				{
					rewardContainer.SetActive(true);
					rewardResource.Draw(messageBoxData.reward);
				}
				else
				{
					// The body is re-enabled only when no reward is shown; in the reward case its
					// active state is left unchanged.
					body.gameObject.SetActive(true);
					rewardContainer.SetActive(false);
				}

				// The custom icon appears only when a name is given and IconsManager returns a
				// sprite for it.
				if (!string.IsNullOrEmpty(messageBoxData.customIconName))
				{
					customIcon.gameObject.SetActive(true);
					var icon = GameController.IconsManager.GetIcon(messageBoxData.customIconName);
					if (icon != null)
					{
						customIcon.sprite = icon;
					}
					else
					{
						customIcon.gameObject.SetActive(false);
					}
				}
				else
				{
					customIcon.gameObject.SetActive(false);
				}

				CloseOnMissClick = !messageBoxData.unClosedBox;
				closeButton.SetActive(!messageBoxData.unClosedBox);
			}
			else
			{
				// Default data has every callback null, so each handler's null check skips and the
				// handler just closes.
				messageBoxData = new MessageBoxWindowData();
			}
		}



        /// <summary>
        /// Runs any pending close callback after base destruction. Clearing it keeps a callback
        /// already run by OnCloseClick from running again here.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            if (messageBoxData.OnCloseClick != null)
            {
                messageBoxData.OnCloseClick();
                messageBoxData.OnCloseClick = null;
            }
        }

        /// <summary>
        /// Closes before invoking, then clears the callback so it runs once.
        /// </summary>
        public void OnOKClick()
		{
			Close();
			if (messageBoxData.OnOKClick != null)
			{
				messageBoxData.OnOKClick();
                messageBoxData.OnOKClick = null;
            }
		}

		public void OnOK2Click()
		{
			Close();
			if (messageBoxData.OnOK2Click != null)
			{
				messageBoxData.OnOK2Click();
			}
		}

		/// <summary>
		/// Unlike OK, the callback runs before Close.
		/// </summary>
		public void OnCancelClick()
		{
			if (messageBoxData.OnCancelClick != null)
			{
				messageBoxData.OnCancelClick();
			}
			Close();
		}

		public void OnCloseClick()
		{
			if (messageBoxData.OnCloseClick != null)
			{
				messageBoxData.OnCloseClick();
				messageBoxData.OnCloseClick = null;
			}
			Close();
		}

		public void OnVideoClick()
		{
			if (messageBoxData.OnVideoClick != null)
			{
				messageBoxData.OnVideoClick();
			}
			Close();
		}

		public void OnMoneyClick()
		{
			Close();
			if (messageBoxData.OnMoneyClick != null)
			{
				messageBoxData.OnMoneyClick();
			}
		}
    }
}
