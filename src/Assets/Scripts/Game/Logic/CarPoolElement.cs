/*
 * Tags a pooled body part with its template, model and bundle so that CarPool can match it when
 * looking for a part to reuse.
 */
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Game.Logic
{
    public class CarPoolElement : MonoBehaviour
    {
        private CarPoolData poolData;
        public void SetData(string template, string model, string bundle)
        {
            poolData = new CarPoolData
            {
                bundle = bundle,
                template = template,
                model = model
            };
        }
        /// <summary>
        /// All three values must match exactly, and SetData must have run first because poolData is
        /// null until then.
        /// </summary>
        public bool IsCurrentElement(string template, string model, string bundle)
        {
            return poolData.template == template && poolData.model == model && poolData.bundle == bundle;
        }
        
    }

}
