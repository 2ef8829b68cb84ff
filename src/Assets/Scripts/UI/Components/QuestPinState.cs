/*
 * Marks a pin graphic with the quest state that makes it visible.
 */
using Assets.Scripts.Game.Logic.Quests;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class QuestPinState : MonoBehaviour
    {
        public QuestState state;
    }
}
