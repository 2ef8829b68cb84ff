/*
 * Shows one car stat row: a localized name, a value label and a bar whose fill is tweened to
 * current divided by max. Every frame it also sizes a dotted spacer to fill the width left between
 * the name and the value.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Locale;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
	public class CarCraftGridItem : MonoBehaviour
	{
		[SerializeField]
		private CarCraftTTXType type;

		[SerializeField]
		private float progressWidth = 364f;

		[SerializeField]
		private float fillTime = 0.2f;

		[SerializeField]
		private RectTransform filledImage;

		[SerializeField]
		private UILocale nameLabel;

		[SerializeField]
		private UILocale valueLabel;

		[SerializeField]
		private RectTransform nameRect;

		[SerializeField]
		private RectTransform valueRect;

		[SerializeField]
		private LayoutElement dotLayout;

		[SerializeField]
		private RectTransform componentRect;

		[SerializeField]
		private List<Text> text;

		public CarCraftTTXType Type
		{
			get
			{
				return this.type;
			}
		}

		/// <summary>
		/// max must be non-zero for the ratio passed to FillProgress to be finite.
		/// </summary>
		public void Init(float current, float max, string nameToken)
		{
			this.nameLabel.SetNewToken(nameToken);
			this.FillProgress(current / max);
			this.valueLabel.SetParams(new object[]
			{
				current
			});
		}

		/// <summary>
		/// The bar is inset by 4 on the left, bottom and top. The tween moves the right inset from
		/// its current value to progressWidth minus the filled width minus 4. With the default 364
		/// and progress 0.5 the target is 364 - 182 - 4 = 178, so offsetMax.x ends at -178.
		/// </summary>
		private void FillProgress(float progress)
		{
			this.filledImage.offsetMin = new Vector2(4f, 4f);
			Vector2 oldOffset = this.filledImage.offsetMax;
			DOTween.To(() => {
				return -oldOffset.x;
			}, delegate(float value)
			{
				this.filledImage.offsetMax = new Vector2(-value, -4f);
			}, this.progressWidth - this.progressWidth * progress - 4f, this.fillTime);
		}

		private void Update()
		{
			float width = this.componentRect.rect.width;
			float width2 = this.nameRect.rect.width;
			float width3 = this.valueRect.rect.width;
			// Example: a row 600 wide with a name 200 wide and a value 100 wide leaves 300 for the
			// dots.
			float num = width - width2 - width3;
			if (this.dotLayout.preferredWidth != num)
			{
				this.dotLayout.preferredWidth = num;
			}
		}
	}
}
