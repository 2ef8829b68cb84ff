/*
 * Base for quest tiles: each concrete tile implements Init, which receives a quest and an int.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests.Quests;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public abstract class QuestBaseTile : MonoBehaviour
    {
        public abstract void Init(BaseQuest currentQuest, int i);
    }
}
