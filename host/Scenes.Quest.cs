// The quests' part of the scenes: the quest map of the main screen (QuestPanelWindow) and the quest window
// (QuestDetailsWindows) with its map, buttons, the targets panel and the race panel with its five steps,
// and the prefabs they instantiate (map pin, target tile, racer tile, boost), as the Unity scene holds them.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.Windows.Quests;
using Assets.Scripts.UI.Windows.Quests.Races;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
	public static partial class Scenes
	{
		// map pins of one garage level; a garage holds at most maxQuestsPerGarage quests
		const int QuestPinsPerTier = 6;

		static partial void QuestParts(string scene, GameObject root)
		{
			if (scene != "UI") return;

			var panel = Object.FindObjectOfType<QuestPanelWindow>();
			var window = Object.FindObjectOfType<QuestDetailsWindows>();

			// the map sits on the main screen beside the other windows
			Set(panel, "typeWindow", TypeWindow.Unmodal);
			var panelMap = Get<QuestMap>(panel, "questMap");
			QuestMapParts(panelMap, false);

			// the window's map shows the same pins; ExternalMap is the main screen's map
			QuestReplace(window, "ExternalMap", panelMap);
			QuestMapParts(Get<QuestMap>(window, "InnerMap"), true);

			var buttons = new List<QuestButton>();
			foreach (var type in new[] { QuestButtonType.Blue, QuestButtonType.Green })
			{
				var button = QuestChild<QuestButton>(window.gameObject, "Button" + type);
				button.gameObject.AddComponent<Animator>();
				button.gameObject.AddComponent<Button>().onClick.AddListener(button.OnButtonClick);
				Set(button, "type", type);
				Deep(button, 5);
				Set(Get<UILocale>(button, "timer"), "Token", "QuestPin_Timer");
				buttons.Add(button);
			}
			Set(window, "buttons", buttons);
			var time = Deep(QuestChild<QuestTimeComponent>(window.gameObject, "Time"), 5);
			Set(Get<UILocale>(time, "time"), "Token", "QuestPin_Timer");
			Set(window, "timeComponents", new List<QuestTimeComponent> { time });

			var targets = QuestChild<TargetsQuestContainer>(window.gameObject, "TargetsContainer");
			Set(targets, "questTypes", new List<QuestType> { QuestType.CraftDetails, QuestType.CraftCar, QuestType.ClickResource });
			QuestReplace(targets, "tilePrefab", QuestPrefab<QuestTile>("QuestTile"));
			Deep(targets, 5);

			var race = QuestChild<RaceQuestContainer>(window.gameObject, "RaceContainer");
			Set(race, "questTypes", new List<QuestType> { QuestType.SimpleRace });
			Set(race, "waitingToken", "QuestWindow_Accept");

			var first = QuestChild<FirstStepRaceContainer>(race.gameObject, "RaceInfo");
			Set(first, "placeContainers", QuestList<GameObject>(first.gameObject, "Place", 3, null));
			Set(first, "placeInfos", QuestList(first.gameObject, "PlaceInfo", 3, go => QuestLabel(go, "RACE_PLACES_RANGE")));
			Set(first, "placeReward", QuestList(first.gameObject, "PlaceReward", 3, go => Deep(go.AddComponent<ResourceDrawer>(), 5)));
			Set(first, "ttxContainers", QuestList<GameObject>(first.gameObject, "Ttx", 3, null));
			Set(first, "ttxNames", QuestList(first.gameObject, "TtxName", 3, go => go.AddComponent<UILocale>()));
			Set(first, "ttxValues", QuestList(first.gameObject, "TtxValue", 3, go => QuestLabel(go, "RACE_TTX_RANGE")));
			Set(first, "tierIcons", Enumerable.Range(1, 4).Select(i => Resources.Load<Sprite>("tier_" + i)).ToList());

			var car = QuestChild<CarSelectionStepRaceContainer>(race.gameObject, "RaceCar");
			// the arrows beside the car: the next and the previous free showroom car
			var carBlock = Get<GameObject>(car, "carBlock");
			Child(carBlock, "NextCarButton").AddComponent<Button>().onClick.AddListener(car.OnNextCarClick);
			Child(carBlock, "PreviousCarButton").AddComponent<Button>().onClick.AddListener(car.OnPreviousCarClick);

			var boosts = QuestChild<BoostSelectionStepRaceContainer>(race.gameObject, "RaceBoosts");
			Set(boosts, "buttonToken", "RACE_START");
			var booster = QuestPrefab<OneBoosterComponent>("RaceBooster");
			if (Get<List<BaseResourceDrawer>>(booster, "moneyCount").Count == 0)
			{
				var price = QuestPrefab<ResourceDrawer>("RaceBoosterPrice");
				price.transform.SetParent(booster.transform, false);
				Get<List<BaseResourceDrawer>>(booster, "moneyCount").Add(price);
				QuestTexts(booster.gameObject);
			}
			QuestReplace(boosts, "boosterPrefab", booster);

			var progress = QuestChild<RaceProgressStepContainer>(race.gameObject, "RaceProgress");
			var racer = QuestPrefab<QuestRaceTile>("QuestRaceTile");
			Set(racer, "playerNameToken", "player");
			QuestReplace(progress, "tilePrefab", racer);

			var result = QuestChild<RaceResultStepContainer>(race.gameObject, "RaceResult");
			var steps = new List<BaseRaceContainer> { first, car, boosts, progress, result };
			foreach (var step in steps) Deep(step, 5);
			Set(race, "raceContainers", steps);

			Set(window, "questContainers", new List<BaseQuestContainer> { targets, race });
			QuestTexts(window.gameObject);
			QuestTexts(panel.gameObject);
		}

		// the map: its pin prefab, a container for the pins and the pins' places for each garage level
		static void QuestMapParts(QuestMap map, bool isInWindowMap)
		{
			Set(map, "pinPrefab", QuestPinPrefab().gameObject);
			Set(map, "pinContainer", new GameObject("Pins"));
			Get<GameObject>(map, "pinContainer").transform.SetParent(map.transform, false);
			for (int tier = 1; tier <= 4; tier++)
			{
				var places = new List<Transform>();
				for (int i = 0; i < QuestPinsPerTier; i++)
				{
					var place = QuestChild<QuestPinLocale>(map.gameObject, "PinPlace" + tier + "_" + i);
					place.CityLocale = "QUEST_CITY_" + (i + 1);
					place.transform.position = new Vector3(100 * i, 100 * tier, 0);
					places.Add(place.transform);
				}
				Set(map, "pinPositionsTier" + tier, places);
			}
			Set(map, "balloon", new GameObject("Balloon"));
			Get<GameObject>(map, "balloon").transform.SetParent(map.transform, false);
			Set(map, "ballonText", QuestChild<UILocale>(Get<GameObject>(map, "balloon"), "BalloonText"));
			Set(map, "isInWindowMap", isInWindowMap);
			QuestTexts(map.gameObject);
		}

		// the pin prefab: a pin for the quests and a flag for the races, each with one look per state
		static QuestPin QuestPinPrefab()
		{
			var pin = QuestPrefab<QuestPin>("QuestPin");
			if (Get<List<QuestPinState>>(pin, "pinsStates").Count > 0) return pin;
			var states = new[] { QuestState.Waiting, QuestState.InProgress, QuestState.Complete, QuestState.Fail, QuestState.LockedProgress };
			foreach (var kind in new[] { "pinsStates", "flagStates" })
			{
				var container = Get<GameObject>(pin, kind == "pinsStates" ? "pinsContainer" : "flagsContainer");
				foreach (var state in states)
				{
					var look = Resources.Load<QuestPinState>("QuestPin_" + kind + "_" + state);
					look.state = state;
					look.transform.SetParent(container.transform, false);
					Get<List<QuestPinState>>(pin, kind).Add(look);
				}
			}
			QuestReplace(pin, "pointerClickListener", pin.gameObject.AddComponent<PointerClickListener>());
			Set(Get<UILocale>(pin, "timeLabel"), "Token", "QuestPin_Timer");
			Set(Get<UILocale>(pin, "progressValues"), "Token", "QuestPin_Progress");
			QuestTexts(pin.gameObject);
			return pin;
		}

		#region Quest helpers
		// a prefab asset carrying the component, its blank references filled down to their own parts
		static T QuestPrefab<T>(string name) where T : Component
		{
			var prefab = Resources.Load<T>("QuestPrefabs/" + name);
			Deep(prefab, 5);
			QuestTexts(prefab.gameObject);
			return prefab;
		}

		// a reference the scene sets instead of the blank placeholder the component was given
		static void QuestReplace(Component owner, string field, Component value)
		{
			Object.DestroyImmediate(Get<Component>(owner, field).gameObject);
			Set(owner, field, value);
		}

		static UILocale QuestLabel(GameObject go, string token)
		{
			var label = go.AddComponent<UILocale>();
			Set(label, "Token", token);
			return label;
		}

		static T QuestChild<T>(GameObject parent, string name) where T : Component
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go.AddComponent<T>();
		}

		static List<T> QuestList<T>(GameObject parent, string name, int count, System.Func<GameObject, T> make) where T : class
		{
			var list = new List<T>();
			for (int i = 0; i < count; i++)
			{
				var go = new GameObject(name + i);
				go.transform.SetParent(parent.transform, false);
				list.Add(make == null ? go as T : make(go));
			}
			return list;
		}


		// every UILocale writes to a Text
		static void QuestTexts(GameObject root)
		{
			foreach (var locale in root.GetComponentsInChildren<UILocale>(true))
				if (locale.GetComponent<Text>() == null)
					locale.gameObject.AddComponent<Text>();
		}
		#endregion
	}
}
