/*
 * Marker attribute carrying no data, allowed only on fields and properties.
 */
using System;

namespace Assets.Scripts.Game.Configs
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ConvertableWidth2 : Attribute
    {
    }
}
