/*
 * Serialized component holding a list of style names, exposed through a read-write property.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
	class UIDesignPattern : MonoBehaviour
	{
	    
		[SerializeField]
		private List<string> styles;

		public List<string> Styles
		{
			get
			{
				return styles;
			}
			set
			{
				styles = value;
			}
		}
	}
}
