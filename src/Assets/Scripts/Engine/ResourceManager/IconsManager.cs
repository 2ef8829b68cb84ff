/*
 * Caches sprites from the icons asset bundle by name. Awake requests the bundle load, and when it
 * completes, every sprite is preloaded, but only on high or mid memory tiers. Otherwise GetIcon
 * loads sprites lazily from the bundle and caches them, falling back to the default icon name.
 */
namespace Assets.Scripts.Engine.ResourceManager
{
	using System.Collections.Generic;
	using UnityEngine;
	using Assets.Scripts.Game.Logic;

	public class IconsManager : MonoBehaviour
	{
		private const string DEFAULT_ICON = "defaul_icon";

		private string BundleName = "icons";
		private Dictionary<string, Sprite> readySprites;

		private void Awake()
		{
			this.readySprites = new Dictionary<string, Sprite>();

			GameController.ResourceManager.LoadBundleSync(BundleName, LoadingComplete);
		}

		/// <summary>
		/// Loads all sprites from bundle to non dynamic sprite field.
		/// This will prevent lagging which causes by sprite loading during gameplay
		/// </summary>
		private void LoadingComplete(bool b, string bName)
		{
			// Low memory tiers skip preloading and rely on the lazy loads in GetIcon.
			if (PerfomanceController.Instance.MemoryType == MemoryType.HIGH || PerfomanceController.Instance.MemoryType == MemoryType.MID)
			{
				AssetBundle bundle = GameController.ResourceManager.GetBundle(BundleName);
				var icons = new List<Sprite>(bundle.LoadAllAssets<Sprite>());
				for (int i = 0; i < icons.Count; ++i)
				{
					this.readySprites.Add(icons[i].name, icons[i]);
				}
			}
		}

		public Sprite GetIcon(string iconName)
		{
			if (string.IsNullOrEmpty(iconName))
			{
				iconName = DEFAULT_ICON;
			}

			if (this.readySprites.ContainsKey(iconName))
			{
				return this.readySprites[iconName];
			}

			AssetBundle bundle = GameController.ResourceManager.GetBundle(BundleName);

			Sprite sprite = bundle.LoadAsset<Sprite>(iconName);
			if (sprite != null)
			{
				this.readySprites.Add(sprite.name, sprite);
				return sprite;
			}

			// Retries with the default name, so the bundle must contain a sprite with that name
			// for this recursion to end.
			return GetIcon(IconsManager.DEFAULT_ICON);

		}
	}
}
