/*
 * One card in the daily-bonus layout. It labels its day number and, for a given day, shows only
 * the artwork tagged with that day. It also turns on the reward slots that match a pack's contents
 * and hands each its content entry. Cards flagged as static show their serialized day number at
 * start. They still get the passed-in day once SetBonusContent runs.
 */
using Assets.Scripts.Game.Configs.Resource;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.Components.Scratch;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class DailyBonusCard : MonoBehaviour
    {
        [SerializeField]
        private UILocale dayNumberLocal;

        /// <summary>
        /// Used only when staticDayNumber is set; SetBonusContent labels the card with the
        /// passed-in day instead.
        /// </summary>
        [SerializeField]
        private int dayNumber;

        [SerializeField]
        private bool staticDayNumber;

        [SerializeField]
        private List<DailyBonusImage> images;

        [SerializeField]
        private List<DailyBonusResource> resources;

        [SerializeField]
        private ScratchAnimationController scratchController;

        private void Start()
        {
            if(staticDayNumber)
            {
                dayNumberLocal.SetParams(dayNumber);
            }
        }

        /// <summary>
        /// Images whose Day equals dayIndex are shown and the rest hidden; with no images this step
        /// does nothing.
        /// </summary>
        public void SetBonusContent(int dayIndex, List<IAP.PackContent> content)
        {
            dayNumberLocal.SetParams(dayIndex);

            if (images.Count != 0)
            {
                for (int i = 0; i < images.Count; i++)
                {
                    if (images[i].Day == dayIndex)
                    {
                        images[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        images[i].gameObject.SetActive(false);
                    }
                }
            }

            // A null content list leaves the reward slots as they were. A non-null one, even an
            // empty one, first hides every slot.
            if(content != null)
            {
                for (int i = 0; i < resources.Count; i++)
                {
                    resources[i].gameObject.SetActive(false);
                }
                // Each content entry is tried against every slot, so several slots of one type can
                // all be shown. A slot matched by two entries keeps the later one.
                for (int i = 0; i < content.Count; i++)
                {
                    for(int k = 0; k < resources.Count; k++)
                    {
                        if(content[i].type == resources[k].type)
                        {

                            // For NewResource entries the IAP type alone is too broad, so the
                            // resource kind must match the slot's resourceType too.
                            if(content[i].type == IAP.IAPType.NewResource)
                            {
                                if(content[i].typeResource == resources[k].resourceType)
                                {
                                    resources[k].gameObject.SetActive(true);
                                    resources[k].Init(content[i]);
                                }
                            }
                            else
                            {
                                resources[k].gameObject.SetActive(true);
                                resources[k].Init(content[i]);
                            }
                        }
                    }
                }
            }
        }

        public ScratchAnimationController ScratchController
        {
            get
            {
                return scratchController;
            }
        }
    }
}
