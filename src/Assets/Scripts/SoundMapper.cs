/*
 * Replaces one base sound event with a randomly picked event from a list. SoundSource.PlaySound
 * checks CanMappedElement and then asks for the substitute.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts
{
	class SoundMapper : MonoBehaviour
	{
		[SerializeField]
		private SoundEvent baseEvent;
		[SerializeField]
		private List<SoundEvent> mappedEvents;

		public bool CanMappedElement(SoundEvent soundEvent)
		{
			return (this.baseEvent == soundEvent);
		}

		public SoundEvent GetMappedEvent()
		{
			// The int overload of Random.Range excludes the upper bound, so any list index can be
			// picked. An empty list throws.
			return this.mappedEvents[Random.Range(0, this.mappedEvents.Count)];
		}
	}
}
