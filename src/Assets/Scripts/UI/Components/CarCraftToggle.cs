/*
 * Category toggle for one custom resource type. It has a non-interactive item toggle that only
 * code sets, and a parent toggle whose state moves a container and swaps the background sprite.
 */
using Assets.Scripts.Game.Configs;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
	public class CarCraftToggle : MonoBehaviour
	{
		[SerializeField]
		private GameObject container;

		[SerializeField]
		private Toggle itemToggle;

		[SerializeField]
		private Toggle parentToggle;

		[SerializeField]
		private Image backToggle;

		[SerializeField]
		private Sprite[] backsImages;

		private RectTransform rect;

		[SerializeField]
		private CustomResourceType type;

		public bool State
		{
			get
			{
				return this.itemToggle.isOn;
			}
		}

		public CustomResourceType Type
		{
			get
			{
				return this.type;
			}
		}

		private void Awake()
		{
			// rect is cached here, so ChangeParentToggle depends on Awake having run first.
			this.rect = this.container.GetComponent<RectTransform>();
			this.itemToggle.interactable = false;
			this.itemToggle.isOn = false;
			this.ChangeItemToggle(this.parentToggle.isOn);
		}

		/// <summary>
		/// On moves the container to y -14 and uses backsImages[0]; off moves it to y -24 and uses
		/// backsImages[1], so two sprites are required. Only y changes, and x keeps its current
		/// value.
		/// </summary>
		public void ChangeParentToggle(bool value)
		{
			Vector2 anchoredPosition = this.rect.anchoredPosition;
			if (value)
			{
				anchoredPosition.y = -14f;
				this.backToggle.sprite = this.backsImages[0];
			}
			else
			{
				anchoredPosition.y = -24f;
				this.backToggle.sprite = this.backsImages[1];
			}
			this.rect.anchoredPosition = anchoredPosition;
		}

		public void ChangeItemToggle(bool value)
		{
		}

		public void SetItemState(bool state)
		{
			this.itemToggle.isOn = state;
		}
	}
}
