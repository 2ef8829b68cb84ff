using System.Collections.Generic;
using Assets.Scripts.Game.Configs.Craft;

namespace Assets.Scripts.Game.Configs
{
	/// <summary>
	/// The per-kind half of a detail config: each kind (chassis, engine, body) has its own id,
	/// icon and name templates and its own characteristics.
	/// </summary>
	public abstract partial class OneCustomResourceConfig
	{
		public abstract int GetID();

		public abstract string GetIcon();

		public abstract string GetName();

		public abstract float GetTTX(DetailTTXType paramType);

		public abstract Dictionary<DetailTTXType, float> GetTTXList();
	}
}
