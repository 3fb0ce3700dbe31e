using System;
using System.Collections.Generic;
using System.Text.Json;
using Facebook.Unity;

namespace BrareVo.Utilities.Facebook
{
    /// <summary>
    /// The game's wrapper over the Facebook SDK: sign-in with the read permissions the game needs,
    /// the friend-permission check, Graph calls and the invitable friends list.
    /// </summary>
    public class FacebookHelper
    {
        private static readonly string[] ReadPermissions = { "public_profile", "email", "user_friends" };

        private static FacebookHelper instance;

        /// <summary>
        /// The one helper, made on first use.
        /// </summary>
        public static FacebookHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FacebookHelper();
                }
                return instance;
            }
        }

        private FacebookHelper()
        {
        }

        public bool IsLoggedIn
        {
            get { return FB.IsLoggedIn; }
        }

        /// <summary>
        /// Opens the sign-in asking for public_profile, email and user_friends.
        /// </summary>
        public void LoginFB(FacebookDelegate<ILoginResult> callback)
        {
            FB.LogInWithReadPermissions(ReadPermissions, callback);
        }

        public void LogoutFB()
        {
            FB.LogOut();
        }

        /// <summary>
        /// Reads the granted permissions. The callback gets true only when user_friends is granted;
        /// a Graph error gives false.
        /// </summary>
        public void CheckFriendPermission(Action<bool> callback)
        {
            FB.API("me/permissions", HttpMethod.GET, delegate (IGraphResult result)
            {
                bool granted = false;
                if (string.IsNullOrEmpty(result.Error))
                {
                    foreach (JsonElement item in ReadData(result.RawResult))
                    {
                        if (ReadString(item, "permission") == "user_friends" && ReadString(item, "status") == "granted")
                        {
                            granted = true;
                        }
                    }
                }
                if (callback != null)
                {
                    callback(granted);
                }
            });
        }

        public void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            FB.API(query, method, callback);
        }

        /// <summary>
        /// Loads the friends that can be invited. On a Graph error the callback gets false and an
        /// empty list.
        /// </summary>
        public void LoadFBFriends(Action<bool, List<FacebookInvitableFriend>> callback)
        {
            FB.API("me/invitable_friends?fields=name&limit=5000", HttpMethod.GET, delegate (IGraphResult result)
            {
                List<FacebookInvitableFriend> friends = new List<FacebookInvitableFriend>();
                bool isSuccess = string.IsNullOrEmpty(result.Error);
                if (isSuccess)
                {
                    foreach (JsonElement item in ReadData(result.RawResult))
                    {
                        friends.Add(new FacebookInvitableFriend { FacebookName = ReadString(item, "name") });
                    }
                }
                if (callback != null)
                {
                    callback(isSuccess, friends);
                }
            });
        }

        /// <summary>
        /// The entries of the "data" array of a Graph answer; none if the answer has no such array.
        /// </summary>
        private static List<JsonElement> ReadData(string rawResult)
        {
            List<JsonElement> items = new List<JsonElement>();
            if (string.IsNullOrEmpty(rawResult))
            {
                return items;
            }
            try
            {
                using (JsonDocument document = JsonDocument.Parse(rawResult))
                {
                    JsonElement data;
                    if (document.RootElement.ValueKind == JsonValueKind.Object
                        && document.RootElement.TryGetProperty("data", out data)
                        && data.ValueKind == JsonValueKind.Array)
                    {
                        foreach (JsonElement item in data.EnumerateArray())
                        {
                            items.Add(item.Clone());
                        }
                    }
                }
            }
            catch (JsonException)
            {
                // An answer that is not JSON holds no entries.
            }
            return items;
        }

        private static string ReadString(JsonElement item, string key)
        {
            JsonElement value;
            if (item.ValueKind == JsonValueKind.Object && item.TryGetProperty(key, out value) && value.ValueKind == JsonValueKind.String)
            {
                return value.GetString();
            }
            return null;
        }

        /// <summary>
        /// A friend from the invitable friends list.
        /// </summary>
        public class FacebookInvitableFriend
        {
            public string FacebookName { get; set; }
        }
    }
}
