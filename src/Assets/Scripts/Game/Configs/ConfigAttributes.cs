/*
 * Declares attribute classes with no logic of their own, meant to be placed on config members.
 * Some only mark a member; others carry a value such as an offset, a tooltip text, an order,
 * Min/Max clamp bounds or a header text.
 */
using System;

namespace Assets.Scripts.Game.Configs
{
    /// <summary>
    /// AttributeUsage limits the first four attributes to fields and properties. The rest have no
    /// AttributeUsage, so they may go on any target, once per member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ConfigEditorIgnoreAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class UniqueField : Attribute
    {
        public int offset = default(int);
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CustomResourceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class TierAttribute : Attribute
    {
    }

    public class DependencyAttribute : Attribute
    {
        public DependencyObjectType dependencyObjectType = default(DependencyObjectType);
    }

    public class ConfigTooltipAttribute : Attribute
    {

        public string Info= default(string);
    }

    public class QuestTreeElemId : Attribute
    {
    }

    public class QuestTreeElemOrder : Attribute
    {
        public int order = default(int);
    }

	public class ConfigClampIntAttribute : Attribute
	{
		public int Min = default(int);
		public int Max = default(int);
	}

	public class ConfigClampFloatAttribute : Attribute
	{
		public float Min = default(float);
		public float Max = default(float);
	}

	public class ConfigHeaderAttribute : Attribute
	{
		public string Header = default(string);
	}

	public class UserStoryAttribute : Attribute
	{

	}

	public class FilterParams : Attribute
    {
    }
}
