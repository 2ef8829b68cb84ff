/*
 * Shows either a login button or a share button, depending on whether SocialHelper reports the
 * player as logged in. Init must run first to draw that state. Each button disables itself while
 * its request is in flight and is re-enabled from the callback. A failed login redraws and then
 * opens an alert message box.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Social;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
	public class ShareComponent: MonoBehaviour
	{
		[SerializeField]
		private Button loginButton;
		[SerializeField]
		private Button shareButton;
		[SerializeField]
		[Tooltip("Айди поста для публикации")]
		private int postId;
		[Tooltip("Указываем публиковать в фид или как линк, по умолчанию в фид")]
		[SerializeField]
		private bool isLink;

		private string componentPlace;

		public void Init(string place)
		{
			componentPlace = place;
			DrawComponent();
		}

		private void DrawComponent()
		{
			if (!SocialHelper.Instance.IsLoggedIn())
			{
				loginButton.gameObject.SetActive(true);
				shareButton.gameObject.SetActive(false);
			}
			else
			{
				loginButton.gameObject.SetActive(false);
				shareButton.gameObject.SetActive(true);
			}
		}

		public void LoginButtonlistener()
		{
			// Blocks repeat taps from starting a second SocialAuth; both LoginCallback and
			// NoInternetCallback turn it back on.
			loginButton.interactable = false;
			GameController.utils.SocialAuth("fb", LoginCallback, NoInternetCallback);
		}

		private void NoInternetCallback()
		{
			loginButton.interactable = true;			
		}

		private void LoginCallback(bool isLogin)
		{
			loginButton.interactable = true;
			// Redrawn before the failure check, so a successful login swaps the login button for
			// the share button.
			DrawComponent();
			if (!isLogin)
			{
				WindowManager.WindowManager.Open(WindowId.MessageBox, new Windows.MessageBoxWindowData
					{
						headerKey = "MessageBox_Header_FBLoginError",
						bodyKey = "MessageBox_Body_FBLoginError",
						isAlert = true
					}, true, false);
			}
		}

		public void ShareButtonListener()
		{
			shareButton.interactable = false;
			SocialHelper.Instance.ShareWithUniversalLinkUri(postId, isLink, OnCompleteShare);	
		}

		private void OnCompleteShare(bool result)
		{
			// Re-enabled whatever the result, so a failed share can be retried.
			shareButton.interactable = true;
		}
	}
}
