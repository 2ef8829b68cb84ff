/*
 * Switches between a car icon image and a placeholder text object. DrawEmpty shows only the text,
 * and DrawCarIcon shows only the image, with the sprite looked up by icon name.
 */
using Assets.Scripts.Game.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
	public class CarIcon : MonoBehaviour
	{
		[SerializeField]
		private Image carIcon;

		[SerializeField]
		private GameObject textGameObject;

		public void DrawEmpty()
		{
			this.carIcon.gameObject.SetActive(false);
			this.textGameObject.SetActive(true);
		}

		public void DrawCarIcon(string icon)
		{
			this.carIcon.gameObject.SetActive(true);
			this.carIcon.sprite = GameController.IconsManager.GetIcon(icon);
			this.textGameObject.SetActive(false);
		}
	}
}
