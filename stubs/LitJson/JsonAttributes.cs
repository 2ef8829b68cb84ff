// Stand-in for the game's customised LitJson: the attributes that steer what JsonMapper writes and reads.
// [JsonIgnore] leaves a public field or property out; [JsonInclude] brings a non-public field in.
using System;

namespace LitJson
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class JsonIgnore : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class JsonInclude : Attribute
	{
	}
}
