/*
 * Shows world-space bubbles attached to game objects and tracks them by hash. BubbleManager, kept
 * as a single persistent instance, takes a prefab from BubbleStorage by id, places it on its
 * canvas, calls Bubble.Init and returns the bubble's hash code as the handle for later updates and
 * closing. Each Bubble fades in, turns to face the main camera every frame and, if moveToParent is
 * set, follows its target in LateUpdate. Subclasses fill CreateBubble and Destroy with their own
 * content and cleanup.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UI;
using Assets.Scripts.Game.UserData;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Game.UserData.Craft;

namespace Assets.Scripts.UI.BubbleManager
{
	[RequireComponent(typeof(CanvasGroup))]
	public class Bubble : MonoBehaviour
	{
		private Camera m_Camera;
		private GameObject target;

		[SerializeField]
		private bool moveToParent;

		protected BubbleData bubbleData;

		private int hash;

		CanvasGroup container;
		[SerializeField]
		float ShowTime;
		[SerializeField]
		float HideTime;

		private void Awake()
		{
			m_Camera = Camera.main;
			// Matches the key that ShowBubble stores, since both use this component's GetHashCode.
			hash = this.GetHashCode ();
			container = GetComponent<CanvasGroup> ();
			container.alpha = 0f;
		}

		public void Init(GameObject target, BubbleData data = null)
		{
			this.target = target;
			transform.position = target.transform.position;
			
			bubbleData = data;
			
			CreateBubble ();
			// bubbleData is assigned before CreateBubble so overrides can read it.
			container.DOFade (1f, ShowTime);
		}

		public void UpdateTarget(GameObject target)
		{
			this.target = target;
		}
		
		public virtual void CreateBubble()
		{
		}

		protected void Update()
		{
			// Billboard: aligns the bubble's forward and up with the camera's, rather than
			// pointing at the camera's position.
			if (m_Camera != null)
				transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.forward,
				                 m_Camera.transform.rotation * Vector3.up);
		}

		void LateUpdate ()
		{
			if (moveToParent && target != null) {
				transform.position = target.transform.position;
			}
		}

		public virtual void Destroy()
		{

		}

		public void CloseBubbleListener()
		{
			// Fades out over HideTime and only then asks the manager to close and pool this
			// bubble.
			container.DOFade (0f, HideTime)
				.OnComplete(() =>
				{
					BubbleManager._instance.Close(hash);
				});
		}

		public void CloseBubble()
		{
			Close ();
		}
		
		protected void Close()
		{
			Destroy ();
		}

		public void UpdateCamera()
		{
			m_Camera = Camera.main;
		}
	}

	public class BubbleManager : MonoBehaviour
	{
		Canvas
			worldBubbleCanvas;

		public static BubbleManager _instance;

		[SerializeField]
		private BubbleStorage
			storage;

		private Dictionary<int, Bubble>
			openedBubble;

		Game.UI.CanvasConfig
			config;

		void Awake()
		{
			// A later copy destroys its own GameObject and leaves the first instance in place.
			if (_instance != null)
			{
				GameObject.Destroy(gameObject);
				return;
			}
			
			DontDestroyOnLoad (gameObject);
			worldBubbleCanvas = GetComponent<Canvas> ();
			openedBubble = new Dictionary<int, Bubble> ();

			config = GameController.CanvasConfig;

			_instance = this;
		}

		public int ShowBubble(BubbleId bubbleId, GameObject target, BubbleData data = null)
		{
			var bubble =
				ObjectPool.Instantiate (storage.GetBubblePrefab (bubbleId), Vector3.zero, Quaternion.identity, false) as GameObject;
			bubble.transform.SetParent(worldBubbleCanvas.transform);
			bubble.transform.localScale = new Vector3(config.BubbleScale, config.BubbleScale, config.BubbleScale);
			Bubble b = bubble.GetComponent<Bubble> ();
			b.Init (target, data);

			int hash = b.GetHashCode ();
			// Dictionary.Add throws ArgumentException if the hash is already registered.
			openedBubble.Add(hash, b );
			return hash;
		}

		public void Close(int hashCode)
		{
			if (openedBubble.ContainsKey (hashCode))
			{
				// CloseBubble runs the subclass Destroy hook before the object returns to the
				// pool.
				openedBubble[hashCode].CloseBubble();
				ObjectPool.Destroy(openedBubble[hashCode].gameObject);
				openedBubble.Remove(hashCode);
			} else
			{
				Debug.LogError("hash bubble " + hashCode + " not found");
			}
		}

		/// <summary>
		/// Call after the main camera changes so the canvas and every open bubble use the new one.
		/// </summary>
		public void UpdateCameras()
		{
			worldBubbleCanvas.worldCamera = Camera.main;
			foreach (var pair in openedBubble)
			{
				pair.Value.UpdateCamera();
			}
		}

		public void UpdateBubleTarget(int hash, GameObject newTarget)
		{
			if (openedBubble.ContainsKey(hash))
			{
				openedBubble[hash].UpdateTarget(newTarget);
			}
		}

		public void CloseOutSide(int hashCode)
		{
			if (openedBubble.ContainsKey(hashCode))
			{
				openedBubble[hashCode].CloseBubbleListener();
			}
		}

		public void CloseAllBubble()
		{
			// Each bubble is closed and pooled, then the dictionary is emptied in one step.
			foreach (var bubble in new List<Bubble>(openedBubble.Values))
			{
				bubble.CloseBubble();
				ObjectPool.Destroy(bubble.gameObject);
			}
			openedBubble.Clear();
		}

		public Bubble GetBubbleWithHash(int hash)
		{
			if (openedBubble.ContainsKey(hash))
			{
				return openedBubble[hash];
			}
			return null;
		}
	}

	public class BubbleStorage : MonoBehaviour
	{
		[SerializeField]
		private StorageItem[]
			bubbleCollection;

		/// <summary>
		/// Returns the first entry with a matching id and throws if none matches.
		/// </summary>
		public GameObject GetBubblePrefab(BubbleId id)
		{
			foreach (var bubble in bubbleCollection)
			{
				if (bubble.bubbleId == id)
				{
					return bubble.bubble;
				}
			}
			throw new System.Exception("bubble " + id + " not found");
		}

	}
}
