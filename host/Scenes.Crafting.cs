// The crafting part of the scenes: the three detail craft places in the garage (tagged machines the player taps)
// and the world-space bubble over them; in the UI, the detail craft, tier selection, detail params, storage and
// storage button windows with their list-item prefabs and grade rows, wired as their prefabs and inspector bindings are.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Game.Controlls;
using Assets.Scripts.Game.Craft;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Replacers;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.UI.BubbleManager;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
	public static partial class Scenes
	{
		static partial void CraftingParts(string scene, GameObject root)
		{
			if (scene == "MainScene")
			{
				CraftMachine(Constants.Tags.ENGINE_CRAFT_PLACE);
				CraftMachine(Constants.Tags.BODY_CRAFT_PLACE);
				CraftMachine(Constants.Tags.CHASSIS_CRAFT_PLACE);
				CraftBubbleStorage();
			}
			if (scene == "UI")
			{
				CraftDetailWindows(root.transform);
			}
		}

		#region MainScene
		// a craft machine of the garage: its tap collider, animator and bubble point
		static void CraftMachine(string tag)
		{
			var machine = new GameObject(tag) { tag = tag };
			machine.AddComponent<Animator>();
			var view = machine.AddComponent<CraftPlaceView>();
			Set(view, "tapAreaColliders", new List<Collider> { machine.GetComponent<BoxCollider>() });
		}

		// the world bubble canvas (or the one another part made) learns the craft bubble prefab
		static void CraftBubbleStorage()
		{
			var manager = Object.FindObjectOfType<BubbleManager>();
			if (manager == null)
			{
				var canvas = new GameObject("WorldBubbleCanvas");
				canvas.AddComponent<Canvas>();
				manager = canvas.AddComponent<BubbleManager>();
			}
			var storage = Get<BubbleStorage>(manager, "storage");
			var bubbles = (Get<Assets.Scripts.UI.BubbleManager.StorageItem[]>(storage, "bubbleCollection") ?? new Assets.Scripts.UI.BubbleManager.StorageItem[0]).ToList();
			bubbles.Add(new Assets.Scripts.UI.BubbleManager.StorageItem { bubbleId = BubbleId.CraftBubble, bubble = CraftAsset<CraftBubble>("CraftBubble").gameObject });
			Set(storage, "bubbleCollection", bubbles.ToArray());
		}
		#endregion

		#region UI
		static void CraftDetailWindows(Transform canvas)
		{
			// the craft place window: the queue of the place's details, its craft button and its grade rows
			var craft = CraftWindowObject<CraftWindow>(canvas, WindowId.CraftWindow);
			var progress = CraftAsset<TierProgress>("TierProgress");
			CraftTtxRows(Get<HorizontalInfoComponent>(progress, "infoComponent"));
			Set(craft, "ProgressItemPrefab", progress.gameObject);
			var craftButton = CraftAsset<Button>("CraftDetailButton");
			CraftPart<Text>(craftButton, "slotsCount").gameObject.AddComponent<UILocale>();
			Set(craft, "craftButtonPrefab", craftButton.gameObject);
			Set(craft, "noEmptySlotButtonPrefab", Resources.Load<GameObject>("Crafting/NoEmptySlotButton"));
			Set(craft, "gradeList", new List<OneCraftPlaceGrade>
			{
				CraftGradeRow<OneCraftPlaceGrade>(craft, CraftPlaceGradeType.size),
				CraftGradeRow<OneCraftPlaceGrade>(craft, CraftPlaceGradeType.tier),
				CraftGradeRow<OneCraftPlaceGrade>(craft, CraftPlaceGradeType.speed),
			});
			Get<Toggle>(craft, "engineToggle").onValueChanged.AddListener(craft.OnChangeEngineToggle);
			Get<Toggle>(craft, "bodyTogle").onValueChanged.AddListener(craft.OnChangeBodyToggle);
			Get<Toggle>(craft, "chassissToggle").onValueChanged.AddListener(craft.OnChangeChassisToggle);

			// the tier selection window and its tier item prefab
			var select = CraftWindowObject<SelectTierWindow>(canvas, WindowId.SelectTierWindow);
			var tierItem = CraftAsset<TierWindowItem>("TierWindowItem");
			Set(tierItem.gameObject.AddComponent<TutorTargetButton>(), "targetGO", null);
			var stars = new List<GameObject>();
			for (int i = 0; i < 3; i++)
			{
				stars.Add(CraftPart<Transform>(tierItem, "star" + i).gameObject);
			}
			Set(tierItem, "starsImages", stars);
			Set(select, "TierItem", tierItem.gameObject);

			// the detail params window (in the scene already): its three sliders, toggle and characteristics
			var detail = WindowManagerObject<DetailCraftParamsWindow>(canvas);
			if (detail != null)
			{
				var sliders = new List<Slider>();
				for (int i = 0; i < 3; i++)
				{
					var slider = CraftPart<Slider>(detail, "slider" + i);
					slider.onValueChanged.AddListener(value => detail.OnSliderValueChanged());
					sliders.Add(slider);
				}
				Set(detail, "sliders", sliders);
				Get<Toggle>(detail, "notifyToggle").onValueChanged.AddListener(detail.OnNotyfyToggleChange);
				Set(detail, "ttxList", new List<TTXVisualize> { CraftPart<TTXVisualize>(detail, "ttx0"), CraftPart<TTXVisualize>(detail, "ttx1"), CraftPart<TTXVisualize>(detail, "ttx2") });
				Deep(detail, 5);
			}

			// the storage window: one item per detail held, the grade rows of its size and tier
			var storage = CraftWindowObject<StorageWindow>(canvas, WindowId.StorageWindow);
			var storageItem = CraftAsset<Assets.Scripts.UI.Components.StorageItem>("StorageItem");
			CraftTtxRows(Get<HorizontalInfoComponent>(storageItem, "infoComponent"));
			Set(storage, "ItemPrefab", storageItem.gameObject);
			Set(storage, "gradeList", new List<OneInventoryGrade>
			{
				CraftInventoryRow(storage, InventoryGrades.capacity),
				CraftInventoryRow(storage, InventoryGrades.tier),
			});

			// the storage button over the craft places: the fill gauge, a HUD beside other windows
			var storageButton = CraftWindowObject<StorageButtonWindow>(canvas, WindowId.StorageButtonWindow);
			Set(storageButton, "typeWindow", TypeWindow.Unmodal);

			foreach (var window in new Component[] { craft, select, storage, storageButton })
			{
				Deep(window, 5);
			}
		}

		static T CraftWindowObject<T>(Transform canvas, WindowId id) where T : BaseWindow
		{
			var go = new GameObject(typeof(T).Name);
			go.transform.SetParent(canvas, false);
			var window = go.AddComponent<T>();
			Set(window, "windowId", id);
			return window;
		}

		static T WindowManagerObject<T>(Transform canvas) where T : Component
		{
			foreach (Transform child in canvas)
			{
				var window = child.GetComponent<T>();
				if (window != null) return window;
			}
			return null;
		}

		static T CraftGradeRow<T>(Component owner, CraftPlaceGradeType type) where T : OneCraftPlaceGrade
		{
			var row = CraftPart<T>(owner, "grade " + type);
			Set(row, "gradeType", type);
			return row;
		}

		static OneInventoryGrade CraftInventoryRow(Component owner, InventoryGrades type)
		{
			var row = CraftPart<OneInventoryGrade>(owner, "grade " + type);
			Set(row, "gradeType", type);
			return row;
		}

		// the three characteristic rows of an item's info strip
		static void CraftTtxRows(HorizontalInfoComponent info)
		{
			Set(info, "detailTtxList", new List<TTXVisualize> { CraftPart<TTXVisualize>(info, "ttx0"), CraftPart<TTXVisualize>(info, "ttx1"), CraftPart<TTXVisualize>(info, "ttx2") });
			Deep(info, 5);
		}

		// a nested part: in the scene under a scene object, an asset too under a prefab
		static T CraftPart<T>(Component owner, string name) where T : Component
		{
			GameObject go;
			if (owner.gameObject.activeInHierarchy)
			{
				go = new GameObject(name);
			}
			else
			{
				go = Resources.Load<GameObject>("Crafting/" + owner.name + "/" + name + "#" + craftParts++);
				go.name = name;
			}
			go.transform.SetParent(owner.transform, false);
			return go.AddComponent<T>();
		}

		static int craftParts;

		// a prefab: an asset out of the scene, its nested parts wired
		static T CraftAsset<T>(string name) where T : Component
		{
			var prefab = Resources.Load<GameObject>("Crafting/" + name);
			var component = prefab.GetComponent<T>() ?? prefab.AddComponent<T>();
			Deep(component, 5);
			return component;
		}

		#endregion
	}
}
