// Stand-in for the game server: the inbox (ANN0 the categories, ANN1 the notices of one category),
// kept per player. A player's inbox starts with a welcome notice and the event notices; other parts
// of the server file notices into it with FileNotice (a card won on the wheel), which tells the
// player's connections of the new mail with an admin notice (the MSG0 push).
using System;
using System.Collections.Generic;
using GameProtocol.ANN;
using GameProtocol.EVN;
using GameProtocol.MSG;

namespace GameServer
{
    public partial class Server
    {
        internal const byte INBOX_SYSTEM = 1;
        internal const byte INBOX_GIFT = 2;
        internal const byte INBOX_EVENT = 3;

        private static readonly AnnCate[] inboxCates =
        {
            new AnnCate { CateId = INBOX_SYSTEM, CateName = "Hệ thống" },
            new AnnCate { CateId = INBOX_GIFT, CateName = "Quà tặng" },
            new AnnCate { CateId = INBOX_EVENT, CateName = "Sự kiện" }
        };

        /// <summary>
        /// Each player's notices by category, newest first.
        /// </summary>
        private readonly Dictionary<Account, Dictionary<byte, List<Announce>>> inboxes = new Dictionary<Account, Dictionary<byte, List<Announce>>>();

        private int lastAnnounceId;

        /// <summary>
        /// Puts a notice at the top of a category of the player's inbox and tells the player.
        /// </summary>
        internal void FileNotice(Account account, byte cateId, string title, string content)
        {
            AddNotice(Inbox(account), cateId, title, content);
            Push(account, "MSG0", new MSG0_Push { Message = "Bạn có thư mới: " + title });
        }

        private void AddNotice(Dictionary<byte, List<Announce>> inbox, byte cateId, string title, string content)
        {
            inbox[cateId].Insert(0, new Announce
            {
                AnnouneId = ++lastAnnounceId,
                StartTime = DateTime.Now.ToString("dd/MM/yyyy HH:mm"),
                Title = title,
                Content = content
            });
        }

        /// <summary>
        /// The player's inbox, made on first use.
        /// </summary>
        private Dictionary<byte, List<Announce>> Inbox(Account account)
        {
            Dictionary<byte, List<Announce>> inbox;
            if (!inboxes.TryGetValue(account, out inbox))
            {
                inbox = new Dictionary<byte, List<Announce>>();
                foreach (AnnCate cate in inboxCates)
                {
                    inbox[cate.CateId] = new List<Announce>();
                }
                inboxes[account] = inbox;
                foreach (Popup popup in Settings.Events)
                {
                    AddNotice(inbox, INBOX_EVENT, popup.Title, popup.Content);
                }
                string name = DisplayName(account);
                AddNotice(inbox, INBOX_SYSTEM, "Chào mừng " + name,
                    "Chào mừng " + name + " đến với cổng game. Chúc bạn chơi vui và may mắn!");
            }
            return inbox;
        }

        private ANN0_Response ANN0(Connection connection, ANN0_Request request)
        {
            Inbox(connection.Account);
            return new ANN0_Response { Cates = inboxCates };
        }

        private ANN1_Response ANN1(Connection connection, ANN1_Request request)
        {
            List<Announce> notices;
            if (!Inbox(connection.Account).TryGetValue(request.CateId, out notices))
            {
                return Error<ANN1_Response>("Mục thư không tồn tại.");
            }
            return new ANN1_Response { Announces = notices.ToArray() };
        }
    }
}
