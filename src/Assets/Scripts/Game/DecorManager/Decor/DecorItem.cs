/*
 * Gives a decor object its gameplay modifiers. Init stores the decor id and registers every
 * modifier configured for that id with the modifier controller, and destroying the object removes
 * all modifiers registered under that id.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using UnityEngine;

namespace Assets.Scripts.Game.Logic
{
    public class DecorItem : MonoBehaviour
    {
        public int Id { get; set; }

        public void Init(int id)
        {
            Id = id;

            List < ModifierConfig > modifierConfigs = GameController.ConfigManager.DecorSettings.GetModifierList(Id);
            
            if (modifierConfigs != null)
            {
                for (var i = 0; i < modifierConfigs.Count; i++)
                {
                    GameController.ModifierController.AddModifier(modifierConfigs[i], Id);
                }
            }
        }

        private void OnDestroy()
        {
            GameController.ModifierController.RemoveModifiers(Id);
        }
    }
}
