// The tutorial's part of the UI scene: the tutorial page (black-hole mask and the blocking images whose taps it
// hands on), one head per head position, the finger, the custom-logic checkers the steps name, and the game's
// own input module on the event system, wired as the tutorial prefab and the scene's inspector bindings would be.
using System.Collections.Generic;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Game.Tutorial.CustomLogic;
using Assets.Scripts.Game.UI.Components;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
	public static partial class Scenes
	{
		static partial void TutorialParts(string scene, GameObject root)
		{
			if (scene == "MainScene")
			{
				// the tutorial's tap area over the manager's desk: a tap on it is handed to the game as a tap on the desk
				var desk = Object.FindObjectOfType<Assets.Scripts.Game.Logic.ManagerPlace>();
				var element = new GameObject("TutorSceneElement Manager");
				element.AddComponent<BoxCollider>();
				element.transform.position = desk.transform.position;
				var sceneElement = element.AddComponent<TutorSceneElement>();
				Set(sceneElement, "ID", "Tutor_Manager_place");
				Set(sceneElement, "targetCollider", element.GetComponent<BoxCollider>());
				Set(sceneElement, "simulateCollider", desk.GetComponent<BoxCollider>());
			}
			if (scene != "UI") return;

			// the game's input module takes the place of the standalone one
			var events = Object.FindObjectOfType<EventSystem>();
			Object.DestroyImmediate(events.GetComponent<StandaloneInputModule>());
			events.gameObject.AddComponent<VirtualInput>();

			var tutorial = Child(root, "Tutorial");

			// the mask image carries the page's blocking image, the hole and the black rects: hidden with the mask
			var page = Child(tutorial, "TutorialPage").AddComponent<TutorialPage>();
			Get<RectTransform>(page, "WhiteRect").gameObject.AddComponent<Image>();
			var mask = Get<Image>(page, "test").transform;
			Get<Image>(page, "blockImage").transform.SetParent(mask, false);
			foreach (var part in new[] { "WhiteRect", "BlackLeft", "BlackRight", "BlackTop", "BlackBottom" })
				Get<RectTransform>(page, part).SetParent(mask, false);
			TutorTaps(page, Get<RectTransform>(page, "WhiteRect").gameObject);
			TutorTaps(page, Get<Image>(page, "blockImage").gameObject);

			var heads = new List<TutorialHead>();
			foreach (var position in new[] { HeadPosition.TOP, HeadPosition.MIDDLE, HeadPosition.BOTTOM })
			{
				var head = Child(tutorial, "TutorialHead " + position).AddComponent<TutorialHead>();
				Set(head, "position", position);
				head.gameObject.AddComponent<Button>().onClick.AddListener(head.OnClick);
				Get<GameObject>(head, "skipButton").AddComponent<Button>().onClick.AddListener(head.OnSkipClick);
				heads.Add(head);
			}

			var finger = Child(tutorial, "TutorialFinger").AddComponent<TutorialFingerController>();
			Set(finger, "heads", heads);

			// the checkers that the steps of TutorialConfig name by ID (checkerParams[0])
			var closed = Child(tutorial, "TutorLogic QuestWindowClosed").AddComponent<IsWindowClose>();
			Set(closed, "ID", 1);
			Set(closed, "windowID", WindowId.QuestWindow);
			var quest = Child(tutorial, "TutorLogic TutorialQuestState").AddComponent<TutorQuestCustomLogic>();
			Set(quest, "ID", 2);
		}


		// a tap on a blocking image goes to the page, which hands it on to the step's target
		static void TutorTaps(TutorialPage page, GameObject image)
		{
			var trigger = image.AddComponent<EventTrigger>();
			var down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
			down.callback.AddListener(data => page.TEST_CLICK());
			var up = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
			up.callback.AddListener(data => page.TEST_CLICK_UP());
			trigger.triggers.Add(down);
			trigger.triggers.Add(up);
		}
	}
}
