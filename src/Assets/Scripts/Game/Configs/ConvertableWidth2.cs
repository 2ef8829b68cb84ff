using System;

namespace Assets.Scripts.Game.Configs
{
	/// <summary>
	/// Marks a horizontal screen coordinate of a config (MaskedArea) that is converted with the screen size.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class ConvertableWidth2 : Attribute
	{
	}
}
