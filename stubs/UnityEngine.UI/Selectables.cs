// Stand-in for UnityEngine.UI's selectables (Selectable, AnimationTriggers, Button, Toggle, ToggleGroup, Slider), written for
// this project: plain components holding their state. Button.onClick runs its listeners on Invoke() or on a
// pointer click while interactable; Toggle.isOn and Slider.value fire onValueChanged when they change.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		[SerializeField]
		private bool m_Interactable = true;

		[SerializeField]
		private AnimationTriggers m_AnimationTriggers = new AnimationTriggers();

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public AnimationTriggers animationTriggers
		{
			get { return m_AnimationTriggers; }
			set { m_AnimationTriggers = value; }
		}

		public Animator animator
		{
			get { return GetComponent<Animator>(); }
		}

		/// <summary>
		/// Unlike Unity, this stub does not consult any enclosing CanvasGroup that turns
		/// interaction off; only this flag and the component's active state count.
		/// </summary>
		protected bool IsInteractable()
		{
			return m_Interactable && IsActive();
		}
	}

	// the animator trigger names a selectable uses for its states
	[Serializable]
	public class AnimationTriggers
	{
		[SerializeField]
		private string m_NormalTrigger = "Normal";

		[SerializeField]
		private string m_HighlightedTrigger = "Highlighted";

		[SerializeField]
		private string m_PressedTrigger = "Pressed";

		public string normalTrigger
		{
			get { return m_NormalTrigger; }
			set { m_NormalTrigger = value; }
		}

		public string highlightedTrigger
		{
			get { return m_HighlightedTrigger; }
			set { m_HighlightedTrigger = value; }
		}

		public string pressedTrigger
		{
			get { return m_PressedTrigger; }
			set { m_PressedTrigger = value; }
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField]
		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// Unity runs onClick only for the left pointer button, but this stub ignores
			// eventData, so a click with any button counts.
			if (IsInteractable())
			{
				m_OnClick.Invoke();
			}
		}
	}

	public class ToggleGroup : UIBehaviour
	{
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField]
		private bool m_IsOn;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
				{
					return;
				}
				m_IsOn = value;
				onValueChanged.Invoke(m_IsOn);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// Here too, a click with any pointer button flips the toggle, whereas Unity reacts
			// only to the left button.
			if (IsInteractable())
			{
				isOn = !isOn;
			}
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField]
		private float m_MinValue;

		[SerializeField]
		private float m_MaxValue = 1f;

		[SerializeField]
		private float m_Value;

		[SerializeField]
		private SliderEvent m_OnValueChanged = new SliderEvent();

		public float minValue
		{
			get { return m_MinValue; }
			set
			{
				m_MinValue = value;
				Set(m_Value);
			}
		}

		public virtual float value
		{
			get { return m_Value; }
			set { Set(value); }
		}

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		private void Set(float input)
		{
			float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == newValue)
			{
				return;
			}
			m_Value = newValue;
			m_OnValueChanged.Invoke(newValue);
		}
	}
}
