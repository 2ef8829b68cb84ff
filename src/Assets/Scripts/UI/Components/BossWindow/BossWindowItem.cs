/*
 * One clickable entry in a boss window, whose item type is fixed in the editor. Fill shows the
 * container that matches the type, hides the others and picks the icon sprite by a per-type index.
 * A pointer click raises OnClick with the type so the owner can react to it.
 */
using System;
using Assets.Scripts.Game.Logic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.BossWindow
{
	public class BossWindowItem : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
	{
		[SerializeField]
		private BossItemType _type;

		[SerializeField]
		private Image _icon;

		[SerializeField]
		private Sprite[] _sourceIcons;

		[SerializeField]
		private GameObject videoContainer;

		[SerializeField]
		private GameObject GradeContainer;

		[SerializeField]
		private GameObject actionContainer;

		[SerializeField]
		private GameObject socialContainer;

		[SerializeField]
		private ResourceDrawer socialResource;

		[SerializeField]
		private ResourceDrawer videoDrawer;

		public event Action<BossItemType> OnClick;

		public BossItemType Type
		{
			get
			{
				return this._type;
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			this.OnClick.SafeInvoke(this._type);
		}

		/// <summary>
		/// The type checks are separate ifs, but _type holds one value, so at most one fill runs; a
		/// type not listed here leaves every container as it was.
		/// </summary>
		public void Fill()
		{
			if (this._type == BossItemType.Action)
			{
				this.FillActionContainer();
			}
			if (this._type == BossItemType.Grade)
			{
				this.FillGradeContainer();
			}
			if (this._type == BossItemType.Social)
			{
				this.FillSocialContainer();
			}
			if (this._type == BossItemType.Video)
			{
				this.FillVideoContainer();
			}
		}

		private void FillActionContainer()
		{
			this.videoContainer.SetActive(false);
			this.GradeContainer.SetActive(false);
			this.actionContainer.SetActive(true);
			this.socialContainer.SetActive(false);
			this.FillIcon(2);
		}

		/// <summary>
		/// The index comes from the fill methods: Social 0, Grade 1, Action 2, Video 3.
		/// _sourceIcons therefore needs at least four sprites.
		/// </summary>
		private void FillIcon(int index)
		{
			this._icon.sprite = this._sourceIcons[index];
			// SetNativeSize resizes the Image to the sprite's own pixel size, so icons of
			// different sizes are not stretched to one rect.
			this._icon.SetNativeSize();
		}

		private void FillGradeContainer()
		{
			this.videoContainer.SetActive(false);
			this.GradeContainer.SetActive(true);
			this.actionContainer.SetActive(false);
			this.socialContainer.SetActive(false);
			this.FillIcon(1);
		}

		private void FillSocialContainer()
		{
			this.videoContainer.SetActive(false);
			this.GradeContainer.SetActive(false);
			this.actionContainer.SetActive(false);
			this.socialContainer.SetActive(false);
			this.FillIcon(0);
			// The social container stays hidden once the social award has been taken; until then
			// it shows the configured award.
			if (!GameController.UserData.socialData.isGetAward)
			{
				this.socialContainer.SetActive(true);
				this.socialResource.Draw(GameController.ConfigManager.SocialConfig.facebookAward);
			}
		}

		private void FillVideoContainer()
		{
			this.videoContainer.SetActive(true);
			this.GradeContainer.SetActive(false);
			this.actionContainer.SetActive(false);
			this.socialContainer.SetActive(false);
			this.videoDrawer.Draw(GameController.ConfigManager.ResourceConfig.videoResource.mainReward);
			this.FillIcon(3);
		}
	}
}
