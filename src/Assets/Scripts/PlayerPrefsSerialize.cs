/*
 * Custom attribute that carries a single public Name string.
 */
using System;
using UnityEngine;

namespace Assets.Scripts
{
	class PlayerPrefsSerialize : Attribute
	{
		public string Name;
	}
}
