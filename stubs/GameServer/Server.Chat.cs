// Stand-in for the game server: chat (MSG0 send, MSG1 list). Chat type 0 is the room all players
// share; chat type 1 is each player's own conversation with the admin, who answers every message.
// Lists are newest first and keep the last messages.
using System.Collections.Generic;
using GameProtocol.MSG;

namespace GameServer
{
    public partial class Server
    {
        private const byte ChatAll = 0;
        private const byte ChatAdmin = 1;
        private const int ChatCount = 50;
        private const string ChatAdminNickname = "Admin";

        private readonly List<ChatDetail> chatAll = new List<ChatDetail>();
        private readonly Dictionary<Account, List<ChatDetail>> chatAdmin = new Dictionary<Account, List<ChatDetail>>();

        /// <summary>
        /// The list the player sees for a chat type, or null for an unknown type.
        /// </summary>
        private List<ChatDetail> ChatList(Account account, byte type)
        {
            if (type == ChatAll)
            {
                return chatAll;
            }
            if (type != ChatAdmin)
            {
                return null;
            }
            List<ChatDetail> chats;
            if (!chatAdmin.TryGetValue(account, out chats))
            {
                chats = new List<ChatDetail>();
                chatAdmin[account] = chats;
            }
            return chats;
        }

        private void AddChat(List<ChatDetail> chats, string nickname, string message)
        {
            KeepNewest(chats, new ChatDetail { Nickname = nickname, Message = message }, ChatCount);
        }

        private MSG0_Response MSG0(Connection connection, MSG0_Request request)
        {
            Account account = connection.Account;
            List<ChatDetail> chats = ChatList(account, request.Type);
            if (chats == null)
            {
                return Error<MSG0_Response>("Kênh chat không tồn tại.");
            }
            if (string.IsNullOrEmpty(account.Nickname))
            {
                return Error<MSG0_Response>("Bạn cần đặt tên hiển thị trước khi chat.");
            }
            string message = request.Message == null ? string.Empty : request.Message.Trim();
            if (message.Length == 0)
            {
                return Error<MSG0_Response>("Nội dung tin nhắn không được để trống.");
            }
            AddChat(chats, account.Nickname, message);
            if (request.Type == ChatAdmin)
            {
                AddChat(chats, ChatAdminNickname, string.Format("Chào {0}, chúng tôi đã nhận được tin nhắn \"{1}\" của bạn và sẽ trả lời sớm nhất.", account.Nickname, message));
            }
            return new MSG0_Response();
        }

        private MSG1_Response MSG1(Connection connection, MSG1_Request request)
        {
            List<ChatDetail> chats = ChatList(connection.Account, request.Type);
            if (chats == null)
            {
                return Error<MSG1_Response>("Kênh chat không tồn tại.");
            }
            return new MSG1_Response { Chats = chats.ToArray() };
        }
    }
}
