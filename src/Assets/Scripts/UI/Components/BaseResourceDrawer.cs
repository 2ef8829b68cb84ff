/*
 * Abstract base for components that render a resource, either from a type and count or from a
 * UseResource value.
 */
using Assets.Scripts.Game.UserResources;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
	public abstract class BaseResourceDrawer : MonoBehaviour
	{
		public abstract void Draw(TypeResources type, int count);

		public abstract void Draw(UseResource resource);
	}
}
