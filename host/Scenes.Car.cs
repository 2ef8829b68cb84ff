// The cars' part of the scenes: the car craft, tier and params windows with their item prefabs, the showroom,
// sell, customize and collection windows' widgets, wired as their prefabs and the scene's inspector bindings would be.
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Game.CarCustomization;
using Assets.Scripts.Game.CarKit;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Craft;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Shop;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.Collection;
using Assets.Scripts.UI.BubbleManager;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
	public static partial class Scenes
	{
		static partial void CarParts(string scene, GameObject root)
		{
			if (scene == "MainScene")
			{
				// the car craft podium: its tap area, the car's start point and the placeholder kit of blank parts
				var podium = new GameObject("CarCraftPodium") { tag = Constants.Tags.CAR_CRAFT_PLACE };
				var view = podium.AddComponent<CarCraftView>();
				var kit = CarChild<CarKit>(view, "CarKit");
				foreach (var parts in new[] { "bodies", "engines", "wheelAnchor", "wheelAnchor1", "wheelAnchorMirrorX", "wheelAnchorMirrorX1" })
					CarSet(kit, parts, new[] { CarChild<Transform>(kit, parts + "0").gameObject, CarChild<Transform>(kit, parts + "1").gameObject });
				CarSet(view, "carPlaceholder", kit);
				CarSet(view, "tapColliders", new List<Collider> { podium.AddComponent<BoxCollider>() });
				Deep(view, 2);
				new GameObject("CarCraftPlace").AddComponent<CarCraftPlace>();

				// the showroom's place: the anchor its car stands on and its tap collider
				var shop = new GameObject("CarShopPlace");
				var shopPlace = shop.AddComponent<CarShopPlace>();
				shopPlace.SetFields(Get<GameObject>(shopPlace, "anchor"), shop.AddComponent<BoxCollider>());

				// the turntable where a car is customized or a collection car shown
				var customization = new GameObject("CustomizationPlace");
				customization.AddComponent<RotationPlace>();
				Deep(customization.AddComponent<CustomizationPlace>(), 1);
				return;
			}
			if (scene != "UI") return;

			var craft = Object.FindObjectOfType<CarCraftWindow>();
			CarSet(craft, "ItemPrefab", CarPrefab<CarCraftProgress>("CarCraftProgress", "tierIcons"));
			Deep(craft, 2);

			var tiers = Object.FindObjectOfType<CarCraftTierWindow>();
			var tierPrefab = CarPrefab<CarTierItem>("CarTierItem", "starsImages");
			Deep(tierPrefab.AddComponent<TutorTargetButton>(), 1);
			CarSet(tiers, "carTierPrefab", tierPrefab);
			Deep(tiers, 1);

			var parameters = Object.FindObjectOfType<CraftParamsWindow>();
			var sliders = new List<Slider>();
			for (int i = 0; i < 3; i++)
			{
				var slider = CarChild<Slider>(parameters, "Slider" + i);
				slider.onValueChanged.AddListener(v => parameters.OnSliderValueChanged());
				sliders.Add(slider);
			}
			CarSet(parameters, "sliders", sliders);
			var rows = new List<CarCraftGridItem>();
			foreach (CarCraftTTXType type in System.Enum.GetValues(typeof(CarCraftTTXType)))
			{
				var row = CarChild<CarCraftGridItem>(parameters, "Ttx " + type);
				CarSet(row, "type", type);
				rows.Add(row);
			}
			CarSet(parameters, "ttxList", rows);
			Deep(parameters, 2);

			// the car craft station's grade blocks (capacity, craft time, available tier) on the craft screen's bottom HUD
			var hud = Object.FindObjectOfType<CarCraftBottomHUD>();
			foreach (CarCraftBottomOneGradeType type in System.Enum.GetValues(typeof(CarCraftBottomOneGradeType)))
			{
				var block = CarChild<CarCraftBottomOneGradeBlock>(hud, "GradeBlock " + type);
				CarSet(block, "gradeType", type);
				Deep(block, 4);
			}
			Deep(hud, 3);

			// the collection: a window of its own, its plates of six cars (a prefab), progress bar and car info
			var collectionObject = new GameObject("CollectionWindow");
			collectionObject.transform.SetParent(root.transform, false);
			var collection = collectionObject.AddComponent<CollectionWindow>();
			CarSet(collection, "windowId", WindowId.CollectionWindow);
			// a place's screen: it opens and closes itself as the camera comes and goes, beside the other windows
			CarSet(collection, "typeWindow", TypeWindow.Unmodal);
			var plate = CarPrefab<CollectionGridPanel>("CollectionGridPanel", "classIcons");
			var panel = plate.GetComponent<CollectionGridPanel>();
			plate.AddComponent<LayoutElement>();
			CarSet(panel, "tierSprites", CarSprites("tier", 3));
			var cars = Get<GameObject>(panel, "listContainer");
			for (int i = 0; i < 6; i++)
			{
				var car = CarChild<CollectionItem>(cars.transform, "CollectionItem" + i);
				CarSet(car, "backSprites", CarSprites("collection_back", 3));
				Deep(car, 1);
			}
			var list = CarChild<ScrollController>(collection, "carList");
			CarSet(list, "panelPrefab", panel);
			CarSet(collection, "carList", list);
			Deep(collection, 2);

			// the slot wheels of the craft screen's and the showroom's right HUDs: a place button prefab each
			foreach (var wheelOwner in new Component[] { Object.FindObjectOfType<CarCraftRightHUD>(), Object.FindObjectOfType<ShopOneCarHud>() })
			{
				Deep(wheelOwner, 2);
				var wheel = Get<Assets.Scripts.UI.Components.ScrollWheel.ScrollWheel>(wheelOwner, "scrollWheel");
				var place = Get<Button>(wheel, "itemPrefab");
				place.gameObject.AddComponent<Image>();
				place.gameObject.SetActive(false);
			}

			// the customize window's element prefab
			var customize = Object.FindObjectOfType<CustomizeWindow>();
			CarSet(customize, "itemPrefab", CarPrefab<CustomizationRenderer>("CustomizationRenderer"));

			foreach (var window in new Component[]
			{
				Object.FindObjectOfType<SellCarWindow>(), Object.FindObjectOfType<CarShopWindow>(), Object.FindObjectOfType<ManagerBubble1>(),
				customize, Object.FindObjectOfType<NewCarWindow>()
			})
				Deep(window, 2);

			// the showroom HUD's car panel carries the sell and customize buttons: hidden with it while the place holds no car
			var showroom = Object.FindObjectOfType<ManagerBubble1>();
			var carPanel = Get<GameObject>(showroom, "topPanel");
			foreach (var button in new[] { "SellButton", "CustomizeButton" })
			{
				var go = new GameObject(button);
				go.transform.SetParent(carPanel.transform, false);
				var click = Deep(go.AddComponent<Button>(), 0).onClick;
				if (button == "SellButton") click.AddListener(showroom.SellClick); else click.AddListener(showroom.CustomizeClick);
			}
		}

		// a list item prefab: an asset out of the scene (never awoken itself, its copies are), carrying its component
		// wired two levels down; the named lists of art (tier icons, stars...) get an entry for each tier drawn (three)
		static GameObject CarPrefab<T>(string name, params string[] tierLists) where T : Component
		{
			var go = Resources.Load<GameObject>("Cars/" + name);
			var item = go.GetComponent<T>() ?? go.AddComponent<T>();
			foreach (var list in tierLists)
			{
				var field = typeof(T).GetField(list, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				var entryType = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
				var entries = System.Array.CreateInstance(entryType, 3);
				for (int i = 0; i < 3; i++)
					entries.SetValue(entryType == typeof(GameObject) ? CarChild<Transform>(item, list + i).gameObject : (object)Resources.Load(list + i, entryType), i);
				field.SetValue(item, field.FieldType.IsArray ? entries : System.Activator.CreateInstance(field.FieldType, entries));
			}
			Deep(item, 2);
			return go;
		}

		// sets a serialized reference as the scene does, dropping the blank the stand-in may already have put there
		static void CarSet(object owner, string field, object value)
		{
			var blank = Get<object>(owner, field) as Object;
			var component = owner as Component;
			var blankObject = blank is Component ? ((Component)blank).gameObject : blank as GameObject;
			if (component != null && blankObject != null && blankObject != value && blankObject.name == field && blankObject.transform.parent == component.transform)
				Object.DestroyImmediate(blankObject);
			Set(owner, field, value);
		}

		static Sprite[] CarSprites(string name, int count)
		{
			var sprites = new Sprite[count];
			for (int i = 0; i < count; i++) sprites[i] = Resources.Load<Sprite>(name + i);
			return sprites;
		}

		// a nested part: a scene object under a scene object, an asset too under a prefab
		static T CarChild<T>(Component owner, string name) where T : Component
		{
			var go = owner.gameObject.activeInHierarchy || owner.gameObject.scene.IsValid()
				? new GameObject(name)
				: Resources.Load<GameObject>("Cars/" + owner.name + "/" + name + "#" + carParts++);
			go.name = name;
			go.transform.SetParent(owner.transform, false);
			return go.GetComponent<T>() ?? go.AddComponent<T>();
		}

		static int carParts;

	}
}
