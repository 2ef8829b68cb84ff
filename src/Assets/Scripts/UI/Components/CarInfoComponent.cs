/*
 * Collapsible panel of a car's stats. InitComponent draws the name, resets the collapsed look and
 * fills each stat row whose type matches an entry in the car's stat list, using the configured
 * maximum and locale key. OpenButtonClick then tweens the layout height between the collapsed and
 * expanded values. While collapsed, the mask is off, the content is transparent and a covering
 * image is shown.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.Components.Collection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
	public class CarInfoComponent : MonoBehaviour
	{
		[SerializeField]
		private LayoutElement ttxLayout;

		[SerializeField]
		private List<CarTtxGridItem> infoList;

		[SerializeField]
		[Range(0f, 1f)]
		private float animationTime = 0.6f;

		[SerializeField]
		private float doHeight;

		[SerializeField]
		private float minHeight;

		[SerializeField]
		private RectTransform rebuildTransform;

		private bool isOpenState;

		[SerializeField]
		private RectMask2D mask;

		[SerializeField]
		private CanvasGroup canvasGroup;

		[SerializeField]
		private GameObject maskedImage;

		[SerializeField]
		private CarNameDrawer _nameDrawer;

		public void InitComponent(OneCar carData)
		{
			this._nameDrawer.Draw(carData);
			this.isOpenState = false;
			this.maskedImage.SetActive(true);
			this.canvasGroup.alpha = 0f;
			this.mask.enabled = false;
			// The height is set to the expanded value while the rows are filled and drops to
			// minHeight afterwards.
			this.ttxLayout.preferredHeight = this.doHeight;
			Dictionary<CarCraftTTXType, float> ttxList = carData.GetTtxList();
			foreach (KeyValuePair<CarCraftTTXType, float> item in ttxList)
			{
				for (int i = 0; i < this.infoList.Count; i++)
				{
					if (this.infoList[i].Type == item.Key)
					{
						this.infoList[i].Init(item.Value, GameController.ConfigManager.CarCraftConfig.GetMaxTtx(item.Key), GameController.ConfigManager.CarCraftConfig.GetCarTTXLocale(item.Key).localeKey);
					}
				}
			}
			this.ttxLayout.preferredHeight = this.minHeight;
		}

		public void OpenButtonClick()
		{
			// The content is revealed before the tween in both directions. The collapsed look is
			// restored only in the completion callback, and only if the state is still closed at
			// that point.
			this.isOpenState = !this.isOpenState;
			this.mask.enabled = true;
			this.maskedImage.SetActive(false);
			this.canvasGroup.alpha = 1f;
			this.ttxLayout.DOPreferredSize(new Vector2(614f, this.isOpenState ? this.doHeight : this.minHeight), this.animationTime, false).OnComplete(delegate()
			{
				if (!this.isOpenState)
				{
					this.canvasGroup.alpha = 0f;
					this.mask.enabled = false;
					this.maskedImage.SetActive(true);
				}
			});
		}
	}
}
