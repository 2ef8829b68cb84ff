/*
 * A plain data object holding a list of bundle names.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.Configs
{
	public class EditorBundleConfig
	{
		public List<string> bundles;

		public EditorBundleConfig()
		{
		}
	}
}
