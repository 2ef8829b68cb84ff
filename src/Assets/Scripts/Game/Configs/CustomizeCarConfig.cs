/*
 * Holds car customization options loaded from JSON (colors, body elements and unique textures) and
 * answers lookups by id and kind. Call ConvertAll after loading. It sets each element's type from
 * the list that holds it, and GetElement matches on both id and that type.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.CarCustomization;
using LitJson;

namespace Assets.Scripts.Game.Configs
{
	public class CustomizeCarConfig
	{
		[JsonInclude]
		public List<CustomColor> colors;
		[JsonInclude]
		public List<BodyElement> bodyElements;
		[JsonInclude]
		public List<UniqueTexture> uniqueTextures;

		/// <summary>
		/// Writes the matching CustomizeType into every element of each list and skips any list
		/// that is null. GetElement compares against the type written here.
		/// </summary>
		public void ConvertAll()
		{
			if (colors != null)
			{
				for (int i = 0; i < colors.Count; i++)
				{
					colors[i].type = CustomizeType.Color;
				}
			}

			if (bodyElements != null)
			{
				for (int i = 0; i < bodyElements.Count; i++)
				{
					bodyElements[i].type = CustomizeType.BodyDetail;
				}
			}

			if (uniqueTextures != null)
			{
				for (int i = 0; i < uniqueTextures.Count; i++)
				{
					uniqueTextures[i].type = CustomizeType.UniqueTexture;
				}
			}
		}

		/// <summary>
		/// Searches only the list chosen by type and returns the first element whose id and type
		/// both match, or null. A type outside the three handled kinds also returns null.
		/// </summary>
		public CustomizeElement GetElement(int id, CustomizeType type)
		{
			if(type == CustomizeType.BodyDetail)
			{
				return bodyElements.FirstOrDefault(element => Comparer(element, id, type));
			}

			if(type == CustomizeType.Color)
			{
				return colors.FirstOrDefault(element => Comparer(element, id, type));
			}

			if (type == CustomizeType.UniqueTexture)
			{
				return uniqueTextures.FirstOrDefault(element => Comparer(element, id, type));
			}

			return null;
		}

		private bool Comparer(CustomizeElement element, int id, CustomizeType type)
		{
			return element.id == id && element.type == type;
		}
	}
}
