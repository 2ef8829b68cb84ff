/*
 * Spawns balloon popups on a canvas beside on-screen objects through static calls that go through
 * a single registered instance. Awake registers the first component as that instance, so Open and
 * OpenInfoBaloon need it to have run first. Each call projects the target's world position to
 * viewport coordinates, scales them by the canvas size, lifts the result 40 units, and passes the
 * remaining arguments to the spawned popup.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.Components;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
	public class BalloonManager : MonoBehaviour
	{
		[SerializeField]
		GameObject
			BallonPrefab;
		[SerializeField]
		GameObject
			InfoBaloonPrefab;
		
		[SerializeField]
		Canvas
			canvas;
		
		static BalloonManager
			instance;
		
		RectTransform
			canvasRect;
		
		[SerializeField]
		Camera
			camera;

		private void Awake()
		{
			// Later copies leave the first registered instance in place and never set their own
			// canvasRect.
			if (instance != null)
				return;
			
			Init ();
		}
		
		private void Init()
		{
			canvasRect = canvas.GetComponent<RectTransform> ();
			instance = this;
		}

		public static void Open(RectTransform targetTransform, string TittleToken, List<IGradeAffector> affectors, List<OneGradeLock> locks, Components.BallonDirection direction)
		{
			Vector2
				viewportPosition = instance.camera.WorldToViewportPoint( targetTransform.position );

			GameObject
				obj = Instantiate (instance.BallonPrefab) as GameObject;
			obj.transform.SetParent (instance.canvas.transform);
			
			// Viewport coordinates run from 0 to 1, so (0.5, 0.25) on an 800 by 600 canvas gives
			// (400, 190).
			Vector2
				position = new Vector2(viewportPosition.x * instance.canvasRect.rect.width, viewportPosition.y * instance.canvasRect.rect.height + 40);
			RectTransform test = obj.GetComponent<RectTransform> ();
			test.anchoredPosition = position;
			Balloon
				balloon = obj.GetComponent<Components.Balloon> ();
			balloon.Open(TittleToken, affectors, locks, direction);
		}

		public static void OpenInfoBaloon(RectTransform targetTransform, string localeToken)
		{
			Vector2
				viewportPosition = instance.camera.WorldToViewportPoint( targetTransform.position );
			
			GameObject
				obj = Instantiate (instance.InfoBaloonPrefab) as GameObject;
			obj.transform.SetParent (instance.canvas.transform);
			
			Vector2
				position = new Vector2(viewportPosition.x * instance.canvasRect.rect.width, viewportPosition.y * instance.canvasRect.rect.height + 40);
			RectTransform test = obj.GetComponent<RectTransform> ();
			test.anchoredPosition = position;
			InfoBaloon
				balloon = obj.GetComponent<Components.InfoBaloon> ();
			// Info balloons always open towards the right, whatever the target's placement.
			balloon.Open(localeToken, BallonDirection.Right);
		}
	}
}
