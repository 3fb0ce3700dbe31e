/*
 * Instance is a shared registry mapping topic strings to handler lists. Subscribing appends, so a
 * handler added twice runs twice. Unsubscribing removes one occurrence, and raising an unknown
 * topic does nothing.
 */
using System;
using System.Collections.Generic;

namespace Base.Utils
{
    /// <summary>
    /// Topics that any script can subscribe to and raise.
    /// </summary>
    public class EventManager
    {
        public const string CLOSE_FEATURE_POPUP = "CLOSE_FEATURE_POPUP";
        public const string AVATAR_CHANGE = "AVATAR_CHANGE";

        public static readonly EventManager Instance = new EventManager();

        private readonly Dictionary<string, List<Action>> topics = new Dictionary<string, List<Action>>();

        public void SubscribeTopic(string topic, Action handler)
        {
            if (!topics.ContainsKey(topic))
            {
                topics[topic] = new List<Action>();
            }
            topics[topic].Add(handler);
        }

        public void UnSubscribeTopic(string topic, Action handler)
        {
            if (topics.ContainsKey(topic))
            {
                topics[topic].Remove(handler);
            }
        }

        public void RaiseEventInTopic(string topic)
        {
            if (topics.ContainsKey(topic))
            {
                // The list is copied first, so handlers may subscribe or unsubscribe during a
                // raise. A handler removed mid-raise still runs this time.
                foreach (Action handler in topics[topic].ToArray())
                {
                    handler();
                }
            }
        }
    }
}
