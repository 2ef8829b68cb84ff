/*
 * Switches a count label and its image between two configured sizes. Resize(true) applies the base
 * width, height and font size, and Resize(false) applies the upper ones.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.Bank
{
	public class CountResizer : MonoBehaviour
	{
		public void Resize(bool isBase)
		{
			float minWidth = (!isBase) ? this.upperWidth : this.baseWidth;
			float num = (!isBase) ? this.upperHeight : this.baseHeight;
			int fontSize = (!isBase) ? this.UpperFontSize : this.baseFontSize;
			this.countLabel.fontSize = fontSize;
			// The minimum and preferred sizes get the same value, so the layout neither shrinks
			// the image below that size nor prefers a larger one.
			this.imageLayout.minWidth = minWidth;
			this.imageLayout.preferredWidth = minWidth;
			this.imageLayout.minHeight = num;
			this.imageLayout.preferredHeight = num;
		}

		[SerializeField]
		private Text countLabel;

		[SerializeField]
		private LayoutElement imageLayout;

		[SerializeField]
		private float baseWidth;

		[SerializeField]
		private float baseHeight;

		[SerializeField]
		private float upperWidth;

		[SerializeField]
		private float upperHeight;

		[SerializeField]
		private int baseFontSize;

		[SerializeField]
		private int UpperFontSize;
	}
}
