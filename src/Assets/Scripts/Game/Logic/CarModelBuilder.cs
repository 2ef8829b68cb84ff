/*
 * Assembles a car model from asset bundles on disk. FillModelsNames copies part names, tier,
 * default color and wheel tuning from the config. BuildCar then loads the tier's detail bundle,
 * the body bundle and a shared universal bundle from the streaming assets folder, instantiates the
 * body, rebinds its shaders, and attaches each part under every transform whose name contains the
 * part's template word. Each object spawned by BuildCar is recorded in objects so UnloadAll can
 * destroy it, and the bundles are unloaded right after building while the spawned objects stay.
 * DelayLoader and LoadingElement are plain holders for a car config, its customize elements, a
 * slot ID, a result callback and a bundle name.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.CarCustomization;
using Assets.Scripts.Game.Configs.Craft;
using UnityEngine;
using Object = UnityEngine.Object;


namespace Assets.Scripts.Game.Logic
{
	public class CarModelBuilder : MonoBehaviour
	{
		/// <summary>
		/// Set in BuildCar; LoadBundleSync builds its file paths from it.
		/// </summary>
		private string ResourcePath;

		[SerializeField]
		private string body = "t1carbody1";

		[SerializeField]
		private string bumper = "t1bumper1";

		[SerializeField]
		private string head = "t1head1";

		[SerializeField]
		private string hood = "t1hood1";

		[SerializeField]
		private string spoiler = "t1spoiler1";

		[SerializeField]
		private string wheel = "t1wheel1";

		[SerializeField]
		private string wing = "t1wing1";

		[SerializeField]
		private List<GameObject> objects = new List<GameObject>();

		[SerializeField]
		private List<AssetBundle> bundles = new List<AssetBundle>();

		[SerializeField]
		private int tier = 1;

		private float wheelOffsetX;
		private float wheelOffsetY;
		private float wheelScale;

		private float wheelAngle;


		private Color defaultColor;

		/// <summary>
		/// When any builder wakes, every CarModelBuilder whose object lies in a valid scene is
		/// unloaded and destroyed, this one included.
		/// </summary>
		private void Awake()
		{
			DestroySelf();
		}

		public void BuildCar()
		{
			UnloadAll();

			ResourcePath = Application.streamingAssetsPath + "/bundles";

			string detail = GetDetailBundle(tier);
			bundles.Add(LoadBundleSync(detail, OnLoadingComplete));
			bundles.Add(LoadBundleSync(body, OnLoadingComplete));
			bundles.Add(LoadBundleSync("universal", OnLoadingComplete));



			// The asset and its bundle share the body name; the prefab is looked up as that name
			// plus .fbx.
			GameObject bodyBundle = GetSyncResources<GameObject>(body, body);
			GameObject carGameObject = (GameObject) Instantiate(bodyBundle, Vector3.zero, Quaternion.identity);
			
		
			
			
			// Each direct child except wheels and shadows is lifted by wheelOffsetY, so body parts
			// rise while the wheels stay put.
			foreach (Transform child in carGameObject.transform)
			{
				if (child.gameObject.name.Contains("wheel") == false && child.gameObject.name.Contains("Shadow") == false)
					child.gameObject.transform.position += new Vector3(0, wheelOffsetY, 0);
			}
			
			


			// Each shared material is rebound to the runtime shader of the same name. Names that
			// cannot be found are logged, and those materials keep their current shader.
			var renderers = carGameObject.GetComponentsInChildren<Renderer>();
			foreach (var renderer in renderers)
			{
				foreach (var material in renderer.sharedMaterials)
				{
					string shaderName = material.shader.name;
					var shader = Shader.Find(shaderName);
					if (shader != null)
					{
						material.shader = shader;

						if (shaderName == "SyviVel/ColorMultiplySader")
						{
							// A CarComponent is added for every material that uses the
							// color-multiply shader, then given that renderer and material and
							// painted with the default color.
							var component = carGameObject.AddComponent<CarComponent>();
							
							

							
							component.SetRenderer(renderer);
							component.SetDefaultMaterial(material);
							component.ApplyNewColor(defaultColor);
						}
					}
					else
					{
						Debug.LogWarning("unable to refresh shader: " + shaderName +
						                 " in material " + material.name);
					}
				}
			}

			objects.Add(carGameObject);
			// Wheels come from the universal bundle; all other parts come from the tier's detail
			// bundle.
			BuildElement("head", head, detail, carGameObject);
			BuildElement("wheel", wheel, "universal", carGameObject);
			BuildElement("bumper", bumper, detail, carGameObject);
			BuildElement("hood", hood, detail, carGameObject);
			BuildElement("spoiler", spoiler, detail, carGameObject);
			BuildElement("wing", wing, detail, carGameObject);

			// Unload(false) releases the bundle data but keeps the spawned objects and the assets
			// they use.
			for (int i = 0; i < bundles.Count; i++)
			{
				bundles[i].Unload(false);
			}

			bundles.Clear();
		}

		/// <summary>
		/// Tiers 1 to 3 map to their own detail bundle; any other value logs an error and falls
		/// back to tier 1.
		/// </summary>
		private string GetDetailBundle(int tier)
		{
			string resource = string.Empty;

			switch (tier)
			{
				case 1:
					resource = "detailtier1";
					break;

				case 2:
					resource = "detailtier2";
					break;

				case 3:
					resource = "detailtier3";
					break;

				default:
					Debug.LogErrorFormat("Cannot load tier {0}", tier);
					resource = "detailtier1";
					break;
			}

			return resource;
		}


		/// <summary>
		/// Must run before BuildCar, otherwise the serialized default names and tier are used.
		/// </summary>
		public void FillModelsNames(CraftModels models, int tier, string bodyBundle, Color defaultColor,
			OneCar carConfig)
		{
			this.defaultColor = defaultColor;
			this.tier = tier;

			wheelOffsetX = carConfig.wheelOffsetX;
			wheelOffsetY = carConfig.wheelOffsetY;


			wheelScale = carConfig.wheelScale;
			wheelAngle = carConfig.wheelAngle;

			body = models.body;
			bumper = models.bumper;
			head = models.head;
			hood = models.hood;
			spoiler = models.spoiler;
			wheel = models.wheel;
			wing = models.wing;
		}

		/// <summary>
		/// template is matched as a substring of the names of parent and all its descendants. A
		/// null, empty or "None" modelName means the part is absent.
		/// </summary>
		private void BuildElement(string template, string modelName, string bundle, GameObject parent)
		{
			if (string.IsNullOrEmpty(modelName))
				return;
			
			
			if (modelName == "None")
				return;

			GameObject wheelResource = GetSyncResources<GameObject>(bundle, modelName);

			if (wheelResource == null)
			{
				Debug.LogErrorFormat("Cannot find model {0} in bundle {1}", modelName, bundle);
				return;
			}

			Transform[] use = parent.GetComponentsInChildren<Transform>();

			List<Transform> templates = use.Where(go => go.name.Contains(template)).ToList();

			for (int i = 0; i < templates.Count; i++)
			{
				GameObject go = (GameObject) Instantiate(wheelResource, Vector3.zero, Quaternion.identity);
				objects.Add(go);

				// Parenting with worldPositionStays false makes the part take on the anchor's
				// local frame.
				go.transform.SetParent(templates[i].transform, false);
				
				
				

				int mirrorSign = -1;

				// Letters after the first "Mirror" in the anchor name flip the matching scale
				// axes. X also sets mirrorSign to 1 instead of -1, which reverses the wheel's tilt
				// and side offset. For example, "wheelMirrorXZ" negates the x and z scale and
				// gives mirrorSign 1.
				if (templates[i].name.Contains("Mirror"))
				{
					string mirrorSubString =
						templates[i].name.Substring(
							templates[i].name.IndexOf("Mirror", System.StringComparison.Ordinal) + "Mirror".Length);
					Vector3 mirrorScale = go.transform.localScale;

					for (int y = 0; y < mirrorSubString.Length; y++)
					{
						char check = mirrorSubString[y];

						if (check == 'X')
						{
							mirrorScale.x *= -1;
							mirrorSign = 1;
						}

						if (check == 'Y')
							mirrorScale.y *= -1;


						if (check == 'Z')
							mirrorScale.z *= -1;
					}


					
					
					go.transform.localScale = mirrorScale;
				}

				if (template == "wheel")
				{
					Renderer goRenerer = go.gameObject.GetComponent<Renderer>();
					// The bounds height is measured before and after the scaling and tilt, so the
					// height change can be corrected below.
					float originalSize = goRenerer.bounds.size.y;

					Vector3 updateScale = go.transform.localScale;
					updateScale.x *= wheelScale;
					updateScale.y *= wheelScale;
					updateScale.z *= wheelScale;

					go.transform.localScale = updateScale;

					go.transform.Rotate(Vector3.forward, wheelAngle*mirrorSign);
					
					float newSize = goRenerer.bounds.size.y;


					// The wheel moves along x by wheelOffsetX times mirrorSign, and up by half of
					// its height growth. For example, a height of 0.6 with wheelScale 1.5 becomes
					// about 0.9, so the wheel rises about 0.15.
					go.transform.position += new Vector3(wheelOffsetX*mirrorSign, (newSize - originalSize) / 2);
				}
			}
		}
		

		void OnLoadingComplete(bool obj)
		{
		}


		/// <summary>
		/// LoadFromFile returns null when the file cannot be loaded; loadingComplete receives the
		/// matching success flag.
		/// </summary>
		public AssetBundle LoadBundleSync(string bundle, System.Action<bool> loadingComplete = null)
		{
			string path = ResourcePath + "/" + bundle;

			AssetBundle bund = AssetBundle.LoadFromFile(path);

			bool result = (bund != null);
			loadingComplete.SafeInvoke(result);

			return bund;
		}

		/// <summary>
		/// Searches the loaded bundles whose names contain bundle and returns the first that holds
		/// resource plus .fbx, or null if none does.
		/// </summary>
		public T GetSyncResources<T>(string bundle, string resource) where T : class
		{
			for (int i = 0; i < bundles.Count; i++)
			{
				if (bundles[i].name.Contains(bundle) == false)
					continue;


				if (bundles[i].Contains(resource + ".fbx"))
				{
					return bundles[i].LoadAsset(resource + ".fbx") as T;
				}
			}


			return null;
		}

		/// <summary>
		/// Unloads the bundles while keeping their assets, immediately destroys every recorded
		/// object, then empties both lists.
		/// </summary>
		public void UnloadAll()
		{
			if (bundles != null)
			{
				for (int i = 0; i < bundles.Count; i++)
				{
					bundles[i].Unload(false);
				}

				bundles.Clear();
			}

			if (objects != null)
			{
				for (int i = 0; i < objects.Count; i++)
				{
					Object.DestroyImmediate(objects[i]);
				}

				objects.Clear();
			}
		}

		void OnDestroy()
		{
			UnloadAll();
		}

		public static void DestroySelf()
		{
			Object[] go = Resources.FindObjectsOfTypeAll(typeof(CarModelBuilder));


			for (int i = 0; i < go.Length; i++)
			{
				CarModelBuilder builderComponent = (CarModelBuilder) go[i];

				GameObject searched = builderComponent.gameObject;

				// Objects outside a valid scene, such as prefab assets, are skipped.
				if (!searched.scene.IsValid())
					continue;

				builderComponent.UnloadAll();

				DestroyImmediate(searched);
			}
		}
	}

	/// <summary>
	/// Groups a car config, its customize elements, a slot ID, and a callback that takes a
	/// GameObject and a slot ID.
	/// </summary>
	public class DelayLoader
	{
		public OneCar data;
		public List<CanCustomizeElement> customizeElements;

		public System.Action<GameObject, int> callback;
		public int slotId;
	}

	public class LoadingElement
	{
		public string bundleName;
		public DelayLoader loaderData;
	}
}
