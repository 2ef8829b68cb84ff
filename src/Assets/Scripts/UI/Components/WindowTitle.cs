using Assets.Scripts.Game.Locale;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
	/// <summary>
	/// A window header whose localized lines take numbers: the middle line (e.g. "busy {0}/{1}")
	/// and the bottom line (e.g. "{0} cars in work").
	/// </summary>
	public class WindowTitle : MonoBehaviour
	{
		[SerializeField] private UILocale midLabel;
		[SerializeField] private UILocale bottomLabel;

		public void SetMidParams(int current, int max)
		{
			midLabel.SetParams(current, max);
		}

		public void SetBottomParams(int value)
		{
			bottomLabel.SetParams(value);
		}
	}
}
