/*
 * Fills a grid with one pooled item view for each unit of each stored resource, and shows how much
 * inventory space is left. Awake sizes the pool from the current inventory size, and a size-grade
 * handler keeps the pool's cap in step with it. CreateWindow refreshes the grade widgets,
 * subscribes the free-space label to inventory changes and sets a flag. The next OnEnable consumes
 * that flag and builds the grid in a coroutine. Destroy returns every built item to the pool, and
 * OnDestroy removes both inventory subscriptions.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Engine.ListPool;
using Assets.Scripts.Engine.ListPool.StorageWindowPull;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
	public class StorageWindow : BaseWindow
	{
		//prefab components
		[SerializeField] private GameObject ItemPrefab;
		[SerializeField] private GameObject itemContainer;
		[SerializeField] private List<OneInventoryGrade> gradeList;
		[SerializeField] private UILocale currentFullness;

		//pull
		private StorageListCreator poolCreator;
		/// <summary>
		/// Pool that hands out and takes back item views; its MaxInstances is kept equal to
		/// currentCapacity.
		/// </summary>
		private StorageListPool poolList;
		private StorageListDestroyer poolDestoroyer;
		private int currentCapacity;

		/// <summary>
		/// Items taken from the pool by the last build, kept so Destroy can release each one.
		/// </summary>
		private List<StorageItem> elementsList;

		/// <summary>
		/// Set by CreateWindow and cleared by OnEnable, so each CreateWindow starts at most one
		/// build even if the object is enabled again later.
		/// </summary>
		private bool needCoRoutine = false;

		// Use this for initialization
		void Awake()
		{
			poolCreator = new StorageListCreator(ItemPrefab);
			poolDestoroyer = new StorageListDestroyer();
			currentCapacity = GameController.Inventory.Size.GetValue();

			poolList = new StorageListPool(poolCreator, poolDestoroyer, currentCapacity);
			// Prepares as many instances as the pool's maximum, both taken from the inventory size
			// at Awake.
			poolList.PreinitPool(currentCapacity);

			GameController.Inventory.OnInventorySizeGrade += OnStorageSizeGrade;
		}

		public override void CreateWindow()
		{
			// The build is deferred to OnEnable, where the coroutine can be started on the active
			// object.
			needCoRoutine = true;

			UpdateGradeContainers();

			GameController.Inventory.OnInventorySizeOrCountChange += SetStorageFullness;
		}

		void OnEnable()
		{
			if (needCoRoutine)
			{
				needCoRoutine = false;
				StartCoroutine(InitListAsync());
			}
		}

		/// <summary>
		/// Builds one item per unit of each resource's count, so counts of 2 and 3 give 5 items.
		/// The last Init argument is i + j, so with those counts the items get 0, 1 and then 1, 2,
		/// 3.
		/// </summary>
		IEnumerator InitListAsync()
		{
			List<OneCustomResourceData> resourceList = GameController.Inventory.GetResources();
			elementsList = new List<StorageItem>(resourceList.Count);
			for (int i = 0; i < resourceList.Count; i++)
			{
				for (int j = 0; j < resourceList[i].count; j++)
				{
					// Create a new instance of the Prefab.
					var item = poolList.GetObject();

					// Make the instance a child of the containerto display it correctly in the grid layout.
					item.gameObject.transform.SetParent(itemContainer.transform);
					// SetParent keeps the world scale by default, so local scale is reset to make
					// the item take the grid's scale.
					item.gameObject.transform.localScale = Vector3.one;
					item.gameObject.SetActive(true);

					// Initialize the instance.
					item.Init(resourceList[i].Id, resourceList[i].type, i + j);

					elementsList.Add(item);

					// Waits 0.01 s after each item, so items appear one by one instead of all in a
					// single frame.
					yield return new WaitForSeconds(0.01f);
				}
			}

			// Free space is drawn only after the last item is placed.
			SetStorageFullness();
		}

		void OnStorageSizeGrade()
		{
			currentCapacity = GameController.Inventory.Size.GetValue();
			poolList.MaxInstances = currentCapacity;
		}

		/// <summary>
		/// Same build as InitListAsync, but done in one pass with no waits and without resetting
		/// local scale.
		/// </summary>
		void InitList()
		{
			List<OneCustomResourceData> resourceList = GameController.Inventory.GetResources();
			elementsList = new List<StorageItem>(resourceList.Count);
			for (int i = 0; i < resourceList.Count; i++)
			{
				for (int j = 0; j < resourceList[i].count; j++)
				{
					// Create a new instance of the list element.
					var item = poolList.GetObject();
					// Make the instance a child of the container.
					item.gameObject.transform.SetParent(itemContainer.transform);
					item.gameObject.SetActive(true);
					// Initialize the instance.
					item.Init(resourceList[i].Id, resourceList[i].type, i + j);

					elementsList.Add(item);
				}
			}

			SetStorageFullness();
		}

		void SetStorageFullness()
		{
			// Free space counts overcap slots as capacity: size 20, overcap 2 and fullness 15 show
			// 7.
			int capacity = GameController.Inventory.Size.GetValue() + GameController.Inventory.OvercapInventoryCount;
			int free = capacity - GameController.Inventory.GetInventoryFullness();
			currentFullness.SetParams(new object[] { free });
		}

		/// <summary>
		/// Update all information about grade containers
		/// </summary>
		public void UpdateGradeContainers()
		{
			// A null grade list is skipped, so the window also works without grade widgets.
			if (gradeList == null)
				return;

			for (int i = 0; i < gradeList.Count; i++)
			{
				gradeList[i].UpdateData();
			}
		}

		public override void Destroy()
		{
			for (int i = 0; i < elementsList.Count; i++)
			{
				poolList.Release(elementsList[i]);
			}
		}

		void OnDestroy()
		{
			// Paired with the subscriptions made in CreateWindow and Awake.
			GameController.Inventory.OnInventorySizeOrCountChange -= SetStorageFullness;
			GameController.Inventory.OnInventorySizeGrade -= OnStorageSizeGrade;
		}
	}
}
