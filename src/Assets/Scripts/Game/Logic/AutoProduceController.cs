/*
 * Replays timed production events for registered producers in time order. CheckProduceItems asks
 * each producer to add its events. AddEvent keeps only past events in a sorted queue, and
 * StartProducing drains it earliest first, then raises AllProducersCompleteEvent.
 */
using Assets.Scripts.Game.Configs;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.Logic
{
    class EventContainer
    {
        public IAutoProducer producer;
        public double time;
    }

    class EventComparer : Comparer<EventContainer>
    {
        public EventComparer() { }
        /// <summary>
        /// Orders by ascending time. Times that differ by less than Mathf.Epsilon after a float
        /// cast count as equal, and List.Sort is unstable, so such events may run in either order.
        /// </summary>
        public override int Compare(EventContainer x, EventContainer y)
        {
            if (x.time > y.time)
            {
                return 1;
            }
            else if (Mathf.Abs((float)(x.time - y.time)) < Mathf.Epsilon)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
    }

    class AutoProduceController
    {
        public AutoProduceController()
        {

        }

        public event Action AllProducersCompleteEvent;

        public void StartProducing()
        {
            // The count is rechecked on each pass, so events added during UpdateByTime are sorted
            // in and drained too; e.g. queued times 50, 75 and 100 run in that order.
            while (events.Count > 0)
            {
                EventContainer item = events[0];
                events.RemoveAt(0);
                item.producer.UpdateByTime(item.time);
            }
            AllProducersCompleteEvent.SafeInvoke();
        }

        public void RegisterProducer(IAutoProducer producer)
        {
            producers.Add(producer);
        }

        public void UnregisterProducer(IAutoProducer producer)
        {
            producers.Remove(producer);
            for (int i = 0; i < events.Count; i++)
            {
                if (events[i].producer == producer)
                {
                    events.RemoveAt(i);
                    // Steps back after RemoveAt so the element that shifted into slot i is not
                    // skipped.
                    --i;
                }
            }
            events.Sort(new EventComparer());
        }

        public void AddEvent(IAutoProducer producer, double time)
        {
            // Events in the future are dropped; only times at or before now are queued.
            if (time > GameController.CurrentUnixTime)
                return;
            events.Add(new EventContainer() { producer = producer, time = time });
            events.Sort(new EventComparer());
        }

        public void CheckProduceItems()
        {
            for (int i = 0; i < producers.Count; i++)
                producers[i].AddEvents();
        }

        private List<IAutoProducer> producers = new List<IAutoProducer>();

        private List<EventContainer> events = new List<EventContainer>();
    }
}
