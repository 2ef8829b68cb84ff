// Units, managers and decor: the models their bundles hold, the garage's unit workplaces, manager place and decor
// place, and the list prefabs of the unit store and managers windows, as the scenes and prefabs set them.
using System.Reflection;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.AutotestTEST;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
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
		// workplaces in the garage: those past the unit capacity stand locked
		const int UnitWorkplaceCount = 3;
		const int UnitDecorPlaceId = 1;

		static partial void UnitParts(string scene, GameObject root)
		{
			if (scene == "MainScene")
			{
				// unit_{id} and manager_{id} bundles: an animated model with its tap colliders; the decor bundle: the items
				foreach (var unit in GameController.ConfigManager.UnitsSettings.UnitParams)
					UnitBundleModel(unit.GetPrefabName());
				foreach (var one in GameController.ConfigManager.ManagersConfig.managers)
					UnitBundleModel(one.GetPrefab());
				foreach (var decor in GameController.ConfigManager.DecorSettings.decorItems)
					Resources.Load<GameObject>(decor.prefabName).AddComponent<DecorItem>();

				for (int i = 0; i < UnitWorkplaceCount; i++)
				{
					var place = new GameObject("UnitWorkplace " + i) { tag = Constants.Tags.UNIT_WORK_PLACES };
					var collider = place.AddComponent<BoxCollider>();
					var workplace = place.AddComponent<UnitWorkplace>();
					workplace.SetFields(i, collider, Get<GameObject>(workplace, "modelAnchor"), Get<Transform>(workplace, "emitter"));
				}

				var manager = new GameObject("ManagerPlace") { tag = Constants.Tags.MANAGER };
				var managerCollider = manager.AddComponent<BoxCollider>();
				var managerPlace = manager.AddComponent<ManagerPlace>();
				managerPlace.SetFields(managerCollider, Get<GameObject>(managerPlace, "managerAnchor"));

				var decorPlace = new GameObject("DecorPlace") { tag = Constants.Tags.DECOR_ITEM };
				decorPlace.AddComponent<BoxCollider>();
				Set(decorPlace.AddComponent<DecorPlace>(), "id", UnitDecorPlaceId);
			}
			else if (scene == "UI")
			{
				// the HUD the unit store, managers and decor store windows hide and bring back (WindowManagerConfig),
				// and the HUD beside it, both open from the start: the offline production box waits for no modal window
				Set(root.GetComponentInChildren<BottomPanelWindow>(true), "typeWindow", TypeWindow.Unmodal);
				Set(root.GetComponentInChildren<MainLeftButtonWindow>(true), "typeWindow", TypeWindow.Unmodal);

				var managers = root.GetComponentInChildren<ManagersWindow>(true);
				Deep(Get<OneManagerPrefab>(managers, "oneManagerWindow"), 3);

				var units = root.GetComponentInChildren<UnitStoreWindow>(true);
				var panel = Get<GameObject>(units, "unitPreviewPanelPrefab");
				Deep(panel.AddComponent<UnitPreviewPanel>(), 3);
				panel.SetActive(false);
				Deep(Get<MoneyButton>(units, "upgradeAllUnitsButton"), 2);

				// the decor store's item: a button labelled with the item's name
				var decorItem = Get<Button>(root.GetComponentInChildren<DecorStoreWindow>(true), "itemPrefab");
				Child(decorItem.gameObject, "Name").AddComponent<UILocale>().gameObject.AddComponent<Text>();
			}
		}

		static void UnitBundleModel(string name)
		{
			var model = Resources.Load<GameObject>(name);
			model.AddComponent<BoxCollider>();
			model.AddComponent<ColliderContainer>();
			Deep(model.AddComponent<SimpleModelAnimation>(), 1);
		}

	}
}
