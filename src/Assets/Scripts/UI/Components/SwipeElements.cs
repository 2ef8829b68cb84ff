/*
 * Animates two children of this transform trading vertical places without touching the real
 * hierarchy. Clones of both are animated while the originals are hidden, and the real reordering
 * is left to the caller's swipeData callback.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
	public class SwipeElements : MonoBehaviour
	{
		[Tooltip("Изинг, применяемый во время анимации перемещения")]
		[SerializeField]
		private Ease animEasing;
		[Tooltip("Время свопа объектов")]
		[SerializeField]
		private float swipeTime = 0.5f;
		[Tooltip("Скейл объектов")]
		[SerializeField]
		private float upScale = 1.15f;

		/// <summary>
		/// The from and to values are child indices. Each clone's callback gets the index that
		/// clone is moving to: cloned1 gets to and cloned2 gets from.
		/// </summary>
		public void Swap(int from, int to, Action swipeData, Action<GameObject, int> onFromInstantiate = null, Action<GameObject, int> onToInstantiate = null)
		{
			var one = transform.GetChild(from);
			var two = transform.GetChild(to);

			// A CanvasGroup is added when missing, so the originals can be hidden through alpha
			// while the clones move.
			CanvasGroup oneGroup = one.GetComponent<CanvasGroup>();
			if (oneGroup == null)
			{
				one.gameObject.AddComponent<CanvasGroup>();
				oneGroup = one.GetComponent<CanvasGroup>();
			}
			CanvasGroup twoGroup = two.GetComponent<CanvasGroup>();
			if (twoGroup == null)
			{
				two.gameObject.AddComponent<CanvasGroup>();
				twoGroup = two.GetComponent<CanvasGroup>();
			}
			GameObject cloned1 = Instantiate(one.gameObject);
			onFromInstantiate.SafeInvoke(cloned1, to);
			GameObject cloned2 = Instantiate(two.gameObject);
			onToInstantiate.SafeInvoke(cloned2, from);
			twoGroup.alpha = 0;
			oneGroup.alpha = 0;

			RectTransform cloned1Transform = cloned1.GetComponent<RectTransform>();
			RectTransform cloned2Transform = cloned2.GetComponent<RectTransform>();
			// Both clones are anchored to the first child's anchorMax point, so they share one
			// reference for anchoredPosition.
			var pivot = one.GetComponent<RectTransform>().anchorMax;
			var pivot1 = one.GetComponent<RectTransform>().anchorMax;

			cloned1Transform.anchorMin = pivot1;
			cloned1Transform.anchorMax = pivot;
			cloned2Transform.anchorMin = pivot1;
			cloned2Transform.anchorMax = pivot;

			LayoutElement firstElement = cloned1.GetComponent<LayoutElement>();
			// ignoreLayout keeps any layout group on the parent from repositioning the clone once
			// it is reparented below.
			firstElement.ignoreLayout = true;
			cloned1.transform.SetParent(transform);
			cloned1Transform.anchoredPosition = one.GetComponent<RectTransform>().anchoredPosition;

			LayoutElement secondElement = cloned2.GetComponent<LayoutElement>();
			secondElement.ignoreLayout = true;
			cloned2.transform.SetParent(transform);
			cloned2Transform.anchoredPosition = two.GetComponent<RectTransform>().anchoredPosition;

			// Each target Y is read from the other clone before any tween has moved it, so the two
			// clones trade positions.
			cloned1Transform.DOAnchorPosY(cloned2Transform.anchoredPosition.y, swipeTime).SetEase(animEasing);
			// Only this tween's completion cleans up. It restores both originals' alpha, runs
			// swipeData, then destroys both clones.
			cloned2Transform.DOAnchorPosY(cloned1Transform.anchoredPosition.y, swipeTime).SetEase(animEasing).onComplete = () =>
			{
				twoGroup.alpha = 1;
				oneGroup.alpha = 1;

				swipeData.SafeInvoke();
				
				Destroy(cloned1Transform.gameObject);
				Destroy(cloned2Transform.gameObject);

			};

			// The scale pulse takes half of swipeTime each way; with the defaults a clone grows to
			// 1.15 over 0.25 s and returns to 1 over the next 0.25 s.
			cloned1Transform.DOScale(new Vector3(upScale, upScale, upScale), swipeTime / 2).onComplete = () => { cloned1Transform.DOScale(new Vector3(1, 1, 1), swipeTime / 2); };
			cloned2Transform.DOScale(new Vector3(upScale, upScale, upScale), swipeTime / 2).onComplete = () => { cloned2Transform.DOScale(new Vector3(1, 1, 1), swipeTime / 2); };
		}
	}
}
