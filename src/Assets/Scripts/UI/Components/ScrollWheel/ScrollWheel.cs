/*
 * A row of place buttons with a single selection and one state per button. Init grows or shrinks
 * the button list to count, trimming from the end, and clamps the selection. Clicks report a
 * zero-based index through OnSelectPlace. Colors follow the state: LockOut buttons take the lock
 * color and can't be clicked, and the rest show the selected or normal color.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.ScrollWheel
{
	public class ScrollWheel : MonoBehaviour
	{
		#region Events

		public event Action<int> OnSelectPlace;

		#endregion

		#region Serialized fields

		[SerializeField]
		private Button itemPrefab;
		[SerializeField]
		private RectTransform content;
		[SerializeField]
		private Color selectedColor = Color.white;
		[SerializeField]
		private Color normalColor = Color.gray;
		[SerializeField]
		private Color lockColor = Color.black;

		#endregion

		#region Private fields

		private readonly List<Button> items = new List<Button>();
		private readonly List<WheelState> states = new List<WheelState>();
		private int selected;

		#endregion

		#region Public methods

		public void Init(int count, int selected)
		{
			while (items.Count > count)
			{
				Button last = items[items.Count - 1];
				items.RemoveAt(items.Count - 1);
				states.RemoveAt(states.Count - 1);
				Destroy(last.gameObject);
			}

			while (items.Count < count)
			{
				int index = items.Count;
				Button item = Instantiate(itemPrefab, content);
				item.gameObject.SetActive(true);
				// index is a fresh local on each iteration, so each lambda keeps its own value.
				// Adding 1 fits OnItemClick's 1-based number.
				item.onClick.AddListener(() => OnItemClick(index + 1));
				items.Add(item);
				states.Add(WheelState.Normal);
			}

			// For example, count 5 with selected 7 gives 4. Count 0 gives 0, even though no button
			// exists.
			this.selected = Mathf.Clamp(selected, 0, Mathf.Max(0, count - 1));
			Redraw();
		}

		// number: the place's button counted from 1, as the HUDs and the back button name it (OnItemClick(slotId + 1))
		public void OnItemClick(int number)
		{
			int index = number - 1;
			// Numbers out of range, including 0, are ignored and leave the selection unchanged.
			if (index < 0 || index >= items.Count)
			{
				return;
			}

			selected = index;
			Redraw();
			OnSelectPlace.SafeInvoke(index);
		}

		public void UpdateStateItem(int index, WheelState state)
		{
			if (index < 0 || index >= states.Count)
			{
				return;
			}

			states[index] = state;
			// Redraws only this button. Its color depends on both the new state and the current
			// selection.
			RedrawItem(index);
		}

		#endregion

		#region Private methods

		private void Redraw()
		{
			for (int i = 0; i < items.Count; i++)
			{
				RedrawItem(i);
			}
		}

		private void RedrawItem(int index)
		{
			Button item = items[index];
			item.interactable = states[index] != WheelState.LockOut;

			Image image = item.GetComponent<Image>();
			// Without an Image, only interactability is updated.
			if (image == null)
			{
				return;
			}

			if (states[index] == WheelState.LockOut)
			{
				image.color = lockColor;
			}
			else
			{
				image.color = index == selected ? selectedColor : normalColor;
			}
		}

		#endregion
	}
}
