/*
 * Plays one particle system at a time, chosen by index from a serialized list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.Components
{
    public class ParticleAnimation : MonoBehaviour
    {
        [SerializeField]
        private List<ParticleSystem> particles;
        
        private void Awake()
        {
            // Stops every listed system on load, so none plays until PlayParticle picks one.
            if (particles != null)
            {
                for (int i = 0; i < particles.Count; i++)
                {
                    particles[i].Stop();
                }
            }
        }

        public void PlayParticle(int index)
        {
            if (particles != null)
            {
                // An index outside the list, or a missing list, does nothing and leaves any
                // running effects as they are.
                if (index >= 0 && index < particles.Count)
                {
                    for (int i = 0; i < particles.Count; i++)
                    {
                        if (particles[i].isPlaying)
                        {
                            // Stop(true) also stops child systems, so after this only the chosen
                            // system in the list plays.
                            particles[i].Stop(true);
                        }
                    }
                    particles[index].Play();
                }
            }
        }

    }
}
