/*
 * Keeps, for each message code, a list of messengers and calls each one's HandleMessage when a
 * message with that code is broadcast; the single static instance holds all the lists. Adding a
 * messenger twice under one code keeps one entry, and removing an unknown messenger or code does
 * nothing.
 */
using System.Collections.Generic;

namespace Broadcast
{
    public enum MessageCode { APP }

    public enum MessageType { CashChanged }

    public interface Messenger
    {
        void HandleMessage(MessageCode Code, MessageType Type, object Msg);
    }

    /// <summary>
    /// Hands an application message to every messenger registered for its code.
    /// </summary>
    public class BroadcastReceiver
    {
        public static readonly BroadcastReceiver Instance = new BroadcastReceiver();

        private readonly Dictionary<MessageCode, List<Messenger>> messengers = new Dictionary<MessageCode, List<Messenger>>();

        public void AddMessenger(MessageCode code, Messenger messenger)
        {
            if (!messengers.ContainsKey(code))
            {
                messengers[code] = new List<Messenger>();
            }
            if (!messengers[code].Contains(messenger))
            {
                messengers[code].Add(messenger);
            }
        }

        public void RemoveMessenger(MessageCode code, Messenger messenger)
        {
            if (messengers.ContainsKey(code))
            {
                messengers[code].Remove(messenger);
            }
        }

        public void BroadcastMessage(MessageCode code, MessageType type, object msg = null)
        {
            if (messengers.ContainsKey(code))
            {
                // Looping over a copy lets a messenger add or remove itself, or another, while it
                // handles the message without breaking the loop; such a change takes effect from
                // the next broadcast.
                foreach (Messenger messenger in messengers[code].ToArray())
                {
                    messenger.HandleMessage(code, type, msg);
                }
            }
        }
    }
}
