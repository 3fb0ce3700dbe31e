// Stand-in for the Facebook SDK for Unity (a sign-in service, not on this machine): the access
// token of the signed-in user. CurrentAccessToken is null until FB signs the local user in, and
// again after FB.LogOut or a revoke of the permissions (DELETE me/permissions).
using System.Collections.Generic;

namespace Facebook.Unity
{
    public class AccessToken
    {
        internal AccessToken(List<string> granted, List<string> declined)
        {
            Granted = granted;
            Declined = declined;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        // Permissions the user granted and declined on the sign-in that made this token.
        internal List<string> Granted { get; private set; }

        internal List<string> Declined { get; private set; }
    }
}
