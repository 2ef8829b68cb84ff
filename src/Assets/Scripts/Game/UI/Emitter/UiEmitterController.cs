/*
 * Spawns pooled "+count" label items on a world-space or UI canvas, moves them upward while they
 * fade, then returns them to the pool. Emit and EmitUiCanvas differ only in the parent canvas and
 * the scale. Both go through Spawn, which creates the item hidden at alpha zero, and Launch, which
 * fixes its start point and queues it. Update then advances each queued item every frame, using
 * timing and distance from the shared CanvasConfig. It removes an item once its flight time ends
 * or its object is gone.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Emitter
{
	public class UiEmitterController : MonoBehaviour
	{
		#region Types

		/// <summary>
		/// Per-item animation state: time counts up from zero, and startPosition is the local
		/// position the rise is measured from.
		/// </summary>
		private class FlyingItem
		{
			public GameObject item;
			public CanvasGroup group;
			public Vector3 startPosition;
			public float time;
		}

		#endregion

		#region Fields

		/// <summary>
		/// Half-width of the random offset in local units, so scattering shifts an item by up to 30
		/// along x and up to 30 along y.
		/// </summary>
		private const float SCATTER_RADIUS = 30f;

		[SerializeField] private GameObject detailPrefab;
		[SerializeField] private RectTransform worldCanvas;
		[SerializeField] private RectTransform uiCanvas;

		private readonly List<FlyingItem> flyingItems = new List<FlyingItem>();

		#endregion

		#region Public

		public void Emit(EmitterType type, int count, Vector3 worldPosition, bool scatter)
		{
			FlyingItem flying = Spawn(type, count, worldCanvas, worldPosition);
			// World-canvas items take the configured world scale, while the UI-canvas path keeps
			// scale 1.
			flying.item.transform.localScale = Vector3.one * GameController.CanvasConfig.ScaleWorldElements;
			Launch(flying, scatter);
		}

		public void EmitUiCanvas(EmitterType type, int count, Vector3 position, bool scatter)
		{
			FlyingItem flying = Spawn(type, count, uiCanvas, position);
			flying.item.transform.localScale = Vector3.one;
			Launch(flying, scatter);
		}

		#endregion

		#region Private

		private GameObject GetPrefab(EmitterType type)
		{
			switch (type)
			{
				case EmitterType.Detail:
					return detailPrefab;
				default:
					return detailPrefab;
			}
		}

		private FlyingItem Spawn(EmitterType type, int count, RectTransform parent, Vector3 position)
		{
			GameObject item = ObjectPool.Instantiate(GetPrefab(type), position, Quaternion.identity);
			// Reparents while keeping the world position, then sets the position again so the item
			// sits exactly at the requested point.
			item.transform.SetParent(parent, true);
			item.transform.position = position;

			Text label = item.GetComponentInChildren<Text>();
			if (label != null)
			{
				label.text = "+" + count;
			}

			CanvasGroup group = item.GetComponent<CanvasGroup>();
			if (group == null)
			{
				group = item.AddComponent<CanvasGroup>();
			}
			// The item starts invisible and ignores raycasts so it cannot block input; Update sets
			// its visible alpha from then on.
			group.alpha = 0f;
			group.blocksRaycasts = false;

			return new FlyingItem { item = item, group = group };
		}

		private void Launch(FlyingItem flying, bool scatter)
		{
			// Works in local space so that the scatter offset and the later upward travel are both
			// in the parent canvas's units.
			Vector3 local = flying.item.transform.localPosition;
			if (scatter)
			{
				local += new Vector3(Random.Range(-SCATTER_RADIUS, SCATTER_RADIUS), Random.Range(-SCATTER_RADIUS, SCATTER_RADIUS), 0f);
			}
			flying.startPosition = local;
			flying.item.transform.localPosition = local;
			flyingItems.Add(flying);
		}

		private void Update()
		{
			if (flyingItems.Count == 0)
			{
				return;
			}

			CanvasConfig config = GameController.CanvasConfig;
			// Clamped to 0.01 so that a zero or negative config value cannot cause a division by
			// zero in the progress calculation below.
			float flyTime = Mathf.Max(config.FlyTime, 0.01f);

			// Iterates backwards so that RemoveAt does not shift an unvisited item into the
			// current index and skip it.
			for (int i = flyingItems.Count - 1; i >= 0; i--)
			{
				FlyingItem flying = flyingItems[i];
				flying.time += Time.deltaTime;

				// Also drops entries whose object was destroyed elsewhere; those are not handed
				// back to the pool.
				if (flying.time >= flyTime || flying.item == null)
				{
					flyingItems.RemoveAt(i);
					if (flying.item != null)
					{
						ObjectPool.Destroy(flying.item);
					}
					continue;
				}

				float progress = flying.time / flyTime;
				// The rise is linear: with FlyDistance 100 and progress 0.25, the item sits 25
				// units above its start.
				flying.item.transform.localPosition = flying.startPosition + Vector3.up * (config.FlyDistance * progress);
				flying.group.alpha = GetAlpha(flying.time, flyTime, config);
			}
		}

		/// <summary>
		/// Fades in over AlphaShowTime, stays fully opaque, then fades out over the last
		/// AlphaHideTime, and fade-in wins if the two overlap. Example with flyTime 1, show 0.2 and
		/// hide 0.3: time 0.1 gives 0.5, time 0.5 gives 1, and time 0.85 gives (1 - 0.85) / 0.3 =
		/// 0.5.
		/// </summary>
		private static float GetAlpha(float time, float flyTime, CanvasConfig config)
		{
			if (config.AlphaShowTime > 0f && time < config.AlphaShowTime)
			{
				return time / config.AlphaShowTime;
			}
			float hideStart = flyTime - config.AlphaHideTime;
			if (config.AlphaHideTime > 0f && time > hideStart)
			{
				return Mathf.Clamp01((flyTime - time) / config.AlphaHideTime);
			}
			return 1f;
		}

		#endregion
	}
}
