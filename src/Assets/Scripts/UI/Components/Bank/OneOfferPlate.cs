/*
 * Tags an offer image object with the key that OfferPanel compares to GetOfferImage.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Components.Bank
{
	public class OneOfferPlate : MonoBehaviour
	{
		public string offerImage;
	}
}
