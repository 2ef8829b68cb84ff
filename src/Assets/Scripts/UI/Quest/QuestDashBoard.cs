/*
 * Slides the quest dashboard in and out and fills its slots. Awake subscribes to camera path
 * transitions and quest state updates, parks the board at the hidden point and clears the slots;
 * Start then opens it. Opening fills child slots with quests in order and tweens the board up to
 * the open point. Closing tweens it down and clears the slots when the tween finishes. Quest
 * updates repopulate the slots only while the board is shown.
 */
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Logic;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Quest
{
    public class QuestDashBoard : MonoBehaviour
    {
        [SerializeField]
        private float ShowTime = 0.5f;
        [SerializeField]
        private float HideTime = 0.5f;

        [SerializeField]
        private RectTransform OpenPointPosition;
        [SerializeField]
        private RectTransform HidePointPosition;
        
        private RectTransform boardTransform;

        [SerializeField]
        private Transform ItemsContainer;

        private bool isShow = false;
        private void Awake()
        {
            GameController.ViewPathController.OnTransitionStart += OnPathCameraStart;
            GameController.ViewPathController.OnTransitionEnd += OnPathCameraEnd;

            boardTransform = GetComponent<RectTransform>();            
            // Later tweens move only Y, so X stays at the hidden point's value.
            boardTransform.anchoredPosition = HidePointPosition.anchoredPosition;

            GameController.QuestController.OnUpdateStateQuest += OnUpdateStatusQuest;

            ResetDashboardItems();
        }

        private void OnDestroy()
        {
            // Handlers are removed here so the controllers' events no longer call into this
            // destroyed component.
            GameController.ViewPathController.OnTransitionStart -= OnPathCameraStart;
            GameController.ViewPathController.OnTransitionEnd -= OnPathCameraEnd;
            GameController.QuestController.OnUpdateStateQuest -= OnUpdateStatusQuest;
        }

        private void OnUpdateStatusQuest()
        {
            if (isShow)
            {
                // Resetting first blanks slots that no longer have a quest, since Init touches
                // only as many slots as there are quests.
                ResetDashboardItems();
                InitDashBoardItems();                
            }
        }

        private void Start()
        {
            Open();
        }

        private void OnPathCameraStart(ViewPathType type)
        {
            // The start of any transition hides the board; only the transition ends checked below
            // bring it back.
            Close();
        }

        private void OnPathCameraEnd(ViewPathType type)
        {
            if(type == ViewPathType.MainMenu1)
            {
                Open();
            }

            if (type == ViewPathType.Shop1)
            {
                Close();
            }
        }

        private void Open()
        {
            isShow = true;
            InitDashBoardItems();
            boardTransform.DOAnchorPosY(OpenPointPosition.anchoredPosition.y, ShowTime);
        }

       

        private void InitDashBoardItems()
        {
            List<Game.Logic.Quests.Quests.BaseQuest> questList = GameController.QuestController.QuestList;

            int count = 0;
            // Children are matched to quests by order. With 3 slots and 2 quests, the third slot
            // keeps its reset state, and quests beyond the slot count are not shown.
            foreach (Transform item in ItemsContainer)
            {
                if (count < questList.Count)
                {
                    item.GetComponent<DashBoardItem>().Init(questList[count++]);
                }
            }
        }

        private void Close()
        {
            isShow = false;
            // Closing uses ShowTime as its duration, and slots are cleared only after the slide
            // finishes, so they stay visible while moving.
            boardTransform.DOAnchorPosY(HidePointPosition.anchoredPosition.y, ShowTime).OnComplete(() =>
            {
                ResetDashboardItems();
            });
        }

        private void ResetDashboardItems()
        {

            if(ItemsContainer != null)
            {
                foreach (Transform item in ItemsContainer)
                {
                    // Each child is expected to carry a DashBoardItem component.
                    item.GetComponent<DashBoardItem>().Reset();
                }
            }            
        }

    }
}
