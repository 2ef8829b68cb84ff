/*
 * Plays a configured sound event through the global sound controller when an animator state is
 * entered, and stops it when the state exits or when this behaviour is disabled, so the sound does
 * not outlive its state.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Sounds
{
	public class SoundAnimationEvent : StateMachineBehaviour
	{
		[SerializeField]
		private SoundEvent soundEvent;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			SoundsController.instance.PlaySound(this.soundEvent);
			base.OnStateEnter(animator, stateInfo, layerIndex);
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			SoundsController.instance.StopSound(this.soundEvent);
			base.OnStateExit(animator, stateInfo, layerIndex);
		}

		private void OnDisable()
		{
			SoundsController.instance.StopSound(this.soundEvent);
		}
	}
}
