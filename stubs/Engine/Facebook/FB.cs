// Stand-in for the Facebook SDK for Unity (a sign-in service, not on this machine): FB signs in one
// fixed local test user and answers the Graph calls the game makes from that user's data and the
// query, never with a canned per-call answer:
//   me?fields=a,b,c          GET: a JSON object with exactly the requested fields of the user (id and
//                            name when no fields are asked; email only if the email permission was
//                            granted; an unknown field is an error, as on Graph)
//   me/permissions           GET: the granted and declined permissions; DELETE: revokes them all,
//                            which also signs the user out
//   any other path under me  an error, as Graph answers an unknown path
// Every call the game makes names the user as "me". Without a signed-in user every Graph call
// answers Graph's "active access token" error. Callbacks run synchronously, inside the call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Facebook.Unity
{
    public static class FB
    {
        private const string UserId = "100000000000001";

        // The fixed local test user, in the order Graph lists the fields.
        private static readonly KeyValuePair<string, object>[] User =
        {
            new KeyValuePair<string, object>("id", UserId),
            new KeyValuePair<string, object>("name", "Người chơi Facebook"),
            new KeyValuePair<string, object>("first_name", "Người chơi"),
            new KeyValuePair<string, object>("last_name", "Facebook"),
            new KeyValuePair<string, object>("email", "nguoichoi.facebook@example.com"),
            new KeyValuePair<string, object>("verified", true),
            new KeyValuePair<string, object>("link", "https://www.facebook.com/app_scoped_user_id/" + UserId + "/"),
            new KeyValuePair<string, object>("gender", "male"),
            new KeyValuePair<string, object>("locale", "vi_VN"),
        };

        // The read permissions the local user grants when asked; any other one is declined.
        private static readonly string[] GrantablePermissions = { "public_profile", "email", "user_friends" };

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            SignIn(permissions);
            if (callback != null)
            {
                callback(new LoginResult());
            }
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            GraphResult result = Graph(query ?? string.Empty, method);
            if (callback != null)
            {
                callback(result);
            }
        }

        // Signs the local user in. Permissions already granted stay granted, as on a second sign-in
        // with the SDK; public_profile is always granted.
        private static void SignIn(IEnumerable<string> permissions)
        {
            List<string> granted = new List<string>();
            List<string> declined = new List<string>();
            AccessToken previous = AccessToken.CurrentAccessToken;
            if (previous != null)
            {
                granted.AddRange(previous.Granted);
            }
            List<string> asked = new List<string> { "public_profile" };
            if (permissions != null)
            {
                asked.AddRange(permissions);
            }
            foreach (string permission in asked)
            {
                if (string.IsNullOrEmpty(permission) || granted.Contains(permission) || declined.Contains(permission))
                {
                    continue;
                }
                if (Array.IndexOf(GrantablePermissions, permission) >= 0)
                {
                    granted.Add(permission);
                }
                else
                {
                    declined.Add(permission);
                }
            }
            AccessToken.CurrentAccessToken = new AccessToken(granted, declined);
        }

        private static GraphResult Graph(string query, HttpMethod method)
        {
            string path = query.Trim();
            string queryString = string.Empty;
            int mark = path.IndexOf('?');
            if (mark >= 0)
            {
                queryString = path.Substring(mark + 1);
                path = path.Substring(0, mark);
            }
            string[] segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, string> parameters = ParseQuery(queryString);

            AccessToken token = AccessToken.CurrentAccessToken;
            if (token == null)
            {
                return Error("An active access token must be used to query information about the current user.", "OAuthException", 2500);
            }

            if (segments.Length == 1)
            {
                string fields;
                if (!parameters.TryGetValue("fields", out fields) || string.IsNullOrEmpty(fields))
                {
                    fields = "id,name";
                }
                return Me(fields.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), token);
            }

            if (segments.Length == 2 && segments[1] == "permissions")
            {
                if (method == HttpMethod.GET)
                {
                    return new GraphResult(null, Json(w =>
                    {
                        w.WriteStartArray("data");
                        WritePermissions(w, token.Granted, "granted");
                        WritePermissions(w, token.Declined, "declined");
                        w.WriteEndArray();
                    }));
                }
                // DELETE revokes the app's permissions, which ends the sign-in: the token is no longer valid.
                AccessToken.CurrentAccessToken = null;
                return new GraphResult(null, Json(w => { w.WriteBoolean("success", true); }));
            }

            return Error("Unknown path components: /" + string.Join("/", segments, 1, segments.Length - 1), "OAuthException", 2500);
        }

        // The requested fields of the local user, in the order asked. Email needs the email permission
        // (Graph leaves it out otherwise); a field the user node does not have is an error.
        private static GraphResult Me(string[] fields, AccessToken token)
        {
            List<KeyValuePair<string, object>> answer = new List<KeyValuePair<string, object>>();
            foreach (string raw in fields)
            {
                string field = raw.Trim();
                if (field.Length == 0 || answer.Exists(p => p.Key == field))
                {
                    continue;
                }
                int index = Array.FindIndex(User, p => p.Key == field);
                if (index < 0)
                {
                    return Error("(#100) Tried accessing nonexisting field (" + field + ") on node type (User)", "OAuthException", 100);
                }
                if (field == "email" && !token.Granted.Contains("email"))
                {
                    continue;
                }
                answer.Add(User[index]);
            }
            return new GraphResult(null, Json(w =>
            {
                foreach (KeyValuePair<string, object> pair in answer)
                {
                    if (pair.Value is bool)
                    {
                        w.WriteBoolean(pair.Key, (bool)pair.Value);
                    }
                    else
                    {
                        w.WriteString(pair.Key, (string)pair.Value);
                    }
                }
            }));
        }

        private static GraphResult Error(string message, string type, int code)
        {
            return new GraphResult(message, Json(w =>
            {
                w.WriteStartObject("error");
                w.WriteString("message", message);
                w.WriteString("type", type);
                w.WriteNumber("code", code);
                w.WriteEndObject();
            }));
        }

        private static Dictionary<string, string> ParseQuery(string queryString)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            foreach (string pair in queryString.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string key = equals >= 0 ? pair.Substring(0, equals) : pair;
                string value = equals >= 0 ? pair.Substring(equals + 1) : string.Empty;
                parameters[key] = value;
            }
            return parameters;
        }

        private static void WritePermissions(Utf8JsonWriter writer, List<string> permissions, string status)
        {
            foreach (string permission in permissions)
            {
                writer.WriteStartObject();
                writer.WriteString("permission", permission);
                writer.WriteString("status", status);
                writer.WriteEndObject();
            }
        }

        // One JSON object, written by body between its braces.
        private static string Json(Action<Utf8JsonWriter> body)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
                {
                    writer.WriteStartObject();
                    body(writer);
                    writer.WriteEndObject();
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
