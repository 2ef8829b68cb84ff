/*
 * Base for custom resource configs: subclasses supply id, icon, name and TTX values, one by
 * DetailTTXType or all as a dictionary.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs.Craft;

namespace Assets.Scripts.Game.Configs
{
    public abstract partial class OneCustomResourceConfig
    {
        public abstract int GetID();

        public abstract string GetIcon();

        public abstract string GetName();

        public abstract float GetTTX(DetailTTXType paramType);

        public abstract Dictionary<DetailTTXType, float> GetTTXList();
    }
}
