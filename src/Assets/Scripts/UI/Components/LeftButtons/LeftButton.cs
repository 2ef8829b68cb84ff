/*
 * Tags a scene object with a ButtonTypes value set in the inspector, exposed read-only through
 * Type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.LeftButtons
{
	public class LeftButton : MonoBehaviour
	{
        [SerializeField]
        private ButtonTypes type;

        public ButtonTypes Type
        {
            get
            {
                return type;
            }
        }
    }
}
