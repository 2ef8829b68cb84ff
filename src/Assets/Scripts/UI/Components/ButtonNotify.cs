/*
 * Holds a notification badge, which Start hides, and a label whose text SetNotify replaces.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
	public class ButtonNotify : MonoBehaviour
	{
		[SerializeField]
		private GameObject NotifyItem;

		[SerializeField]
		private Text notifylabel;

		private void Start()
		{
			this.NotifyItem.SetActive(false);
		}

		public void SetNotify(string notifyText)
		{
			this.notifylabel.text = notifyText;
		}
	}
}
