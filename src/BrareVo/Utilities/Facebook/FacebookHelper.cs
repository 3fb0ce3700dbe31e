using System;
using System.Collections.Generic;
using Facebook.Unity;
using SimpleJSON;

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
                    JSONNode data = JSON.Parse(result.RawResult)["data"];
                    for (int i = 0; i < data.Count; i++)
                    {
                        if (data[i]["permission"] == "user_friends" && data[i]["status"] == "granted")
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
                    JSONNode data = JSON.Parse(result.RawResult)["data"];
                    for (int i = 0; i < data.Count; i++)
                    {
                        friends.Add(new FacebookInvitableFriend { FacebookName = data[i]["name"] });
                    }
                }
                if (callback != null)
                {
                    callback(isSuccess, friends);
                }
            });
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
