/*
 * Offer progress state: a record per offer with its trigger counters, a queue of triggered offer
 * ids whose head is the current offer, and the current offer's end time. The list and the queue
 * are created on first use. Dirty tracking spans three levels: NeedSave ORs in each offer's flag,
 * which in turn ORs in its triggers' flags, and MarkAsSaved clears all three levels.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.UserResources;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Game.UserData
{
    public class OffersData : IUserData
    {
        private bool needSave;
        
        public List<OneOfferData> offerDatas;
        public int CurrentOfferId = -1;
        public Queue<int> triggeredOfferQueue;

        public int CurrentOfferEndTime;

        public bool oneTimeOfferTriggered;

        /// <summary>
        /// Creates a not-done record with a trigger entry per initialize trigger in the config; an
        /// existing record with the same offer id is not checked for.
        /// </summary>
        public OneOfferData AddNewOffersData(OfferConfig config)
        {
            if (offerDatas == null)
                offerDatas = new List<OneOfferData>();

            OneOfferData data = new OneOfferData()
            {
                offerId = config.Id,
                done = false
            };

            for(int i=0; i<config.initializeTriggers.Count;i++)
            {
                data.AddTrigger(config.initializeTriggers[i].triggerType);
            }
            
            offerDatas.Add(data);
            needSave = true;

            return data;
        }

        public void AddOffersToQueue(int id)
        {
            if (triggeredOfferQueue == null)
                triggeredOfferQueue = new Queue<int>();

            triggeredOfferQueue.Enqueue(id);
            needSave = true;
        }

        public bool IsOfferInQueue(int id)
        {
            if (triggeredOfferQueue != null)
            {
                return triggeredOfferQueue.Contains(id);
            }

            return false;
        }

        /// <summary>
        /// Returns -1 only while the queue has never been created; an existing but empty queue
        /// makes Peek throw InvalidOperationException.
        /// </summary>
        public int GetCurrentOffer()
        {
            if (triggeredOfferQueue != null)
                return triggeredOfferQueue.Peek();

            return -1;
        }

        /// <summary>
        /// Null when there is no list yet or no record with this id.
        /// </summary>
        public OneOfferData GetOffer(int id)
        {
            if (offerDatas != null)
            {
                return offerDatas.FirstOrDefault(d => d.offerId == id);
            }

            return null;

        }

        public string ToJson()
        {
            JsonWriter writer = new JsonWriter();
            writer.PrettyPrint = false;
            JsonMapper.ToJson(this, writer);
            return writer.ToString();
        }

        public void FromJson(string data)
        {
            JsonMapper.ToObject(data, this);
        }

        /// <summary>
        /// With no offer list this returns false even if the own flag is set, for example after
        /// only AddOffersToQueue. Otherwise child flags are folded into the own flag, so it stays
        /// set until MarkAsSaved.
        /// </summary>
        public bool NeedSave()
        {
            if (offerDatas == null)
                return false;

            for (int i = 0; i < offerDatas.Count; i++)
            {
                needSave = needSave || offerDatas[i].NeedSave();
            }

            return needSave;
        }

        /// <summary>
        /// Clears this level and every offer and trigger below it, so a later NeedSave is true only
        /// after a new change.
        /// </summary>
        public void MarkAsSaved()
        {
            needSave = false;

            if (offerDatas != null)
            {
                for (int i = 0; i < offerDatas.Count; i++)
                {
                    offerDatas[i].MarkAsSaved();
                }
            }
        }

        public void Invalidate()
        {
            needSave = true;
        }
    }

    /// <summary>
    /// Progress of one offer; its dirty flag is private and is set only by folding in its triggers'
    /// flags.
    /// </summary>
    public class OneOfferData
    {
        public int offerId;
        public bool done;
        public List<OneTriggerData> triggersDatas;
        public OneOfferData oneTimeData;
        private bool needSave;

        public void AddTrigger(Ads.ForcePointTriggerType type)
        {
            if (triggersDatas == null)
                triggersDatas = new List<OneTriggerData>();

            OneTriggerData triggerData = new OneTriggerData()
            {
                type = type
            };

            triggersDatas.Add(triggerData);
        }

        /// <summary>
        /// Needs triggersDatas to exist; returns the first trigger of this type or null.
        /// </summary>
        public OneTriggerData GetTriggerByType(Ads.ForcePointTriggerType type)
        {
            return triggersDatas.FirstOrDefault(d => d.type == type);
        }

        /// <summary>
        /// No trigger list means nothing to save here.
        /// </summary>
        public bool NeedSave()
        {
            if (triggersDatas == null)
                return false;

            for (int i = 0; i < triggersDatas.Count; i++)
            {
                needSave = needSave || triggersDatas[i].needSave;

            }

            return needSave;
        }

        public void MarkAsSaved()
        {
            needSave = false;

            if (triggersDatas != null)
            {
                for (int i = 0; i < triggersDatas.Count; i++)
                {
                    triggersDatas[i].needSave = false;
                }
            }
        }
    }

    /// <summary>
    /// Counter and first and last times of one trigger type; Invalidate sets the flag that the
    /// owning offer's NeedSave picks up.
    /// </summary>
    public class OneTriggerData
    {
        public bool needSave;
        public Ads.ForcePointTriggerType type;
        public int triggerCount;
        public int firstTriggerTime;
        public int lastTriggerTime;
        
        public void Invalidate()
        {
            needSave = true;
        }

    }
}
