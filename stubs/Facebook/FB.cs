// Stand-in for Facebook.Unity.FB: init, sign-in and Graph /me calls answered locally for a stand-in user (FB_USER_ID, FB_USER_NAME); no network.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public static class FB
    {
        private const string DefaultUserId = "10000001";
        private const string DefaultUserName = "Test User";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get
            {
                AccessToken token = AccessToken.CurrentAccessToken;
                return token != null && token.ExpirationTime > DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Init only sets a flag and calls onInitComplete before returning; onHideUnity and
        /// authResponse are ignored in this stub.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        /// <summary>
        /// Only checks that Init was called; unlike the SDK, no app activation event is sent.
        /// </summary>
        public static void ActivateApp()
        {
            CheckInitialized();
        }

        /// <summary>
        /// Unlike the SDK, this shows no dialog and never comes back cancelled or failed. A new
        /// random token for the FB_USER_ID user, expiring 60 days from now and holding the asked
        /// permissions, replaces the current one.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            CheckInitialized();
            AccessToken token = new AccessToken(Guid.NewGuid().ToString("N"), UserId(), DateTime.UtcNow.AddDays(60), permissions);
            AccessToken.CurrentAccessToken = token;
            var dictionary = new Dictionary<string, object>
            {
                { "user_id", token.UserId },
                { "access_token", token.TokenString },
                { "permissions", string.Join(",", token.Permissions) },
            };
            if (callback != null)
                callback(new Result(dictionary));
        }

        public static void LogOut()
        {
            CheckInitialized();
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// The answer is built locally and given to callback before API returns, where the SDK
        /// answers from the Graph API later; formData is ignored.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            CheckInitialized();
            Result result = Graph(query, method);
            if (callback != null)
                callback(result);
        }

        private static Result Graph(string query, HttpMethod method)
        {
            if (!IsLoggedIn)
                return new Result(null, "An active access token must be used to query information about the current user.");
            if (method != HttpMethod.GET)
                return new Result(null, "Unsupported method " + method + " for " + query);

            string path = query ?? "";
            string queryString = "";
            int mark = path.IndexOf('?');
            if (mark >= 0)
            {
                queryString = path.Substring(mark + 1);
                path = path.Substring(0, mark);
            }
            path = path.TrimEnd('/');
            if (!path.StartsWith("/"))
                path = "/" + path;

            if (path == "/me")
                return new Result(Profile(QueryValue(queryString, "fields")));
            // The friend list here is always empty, with a total_count of 0.
            if (path == "/me/friends")
            {
                return new Result(new Dictionary<string, object>
                {
                    { "data", new List<object>() },
                    { "summary", new Dictionary<string, object> { { "total_count", 0 } } },
                });
            }
            return new Result(null, "(#803) Unsupported path " + path);
        }

        // The stand-in user's profile, holding those of the asked fields that it knows.
        private static Dictionary<string, object> Profile(string fields)
        {
            string name = Environment.GetEnvironmentVariable("FB_USER_NAME");
            if (string.IsNullOrEmpty(name))
                name = DefaultUserName;
            name = name.Trim();
            // The name is split at its first space: the default "Test User" gives first_name
            // "Test" and last_name "User", and a name with no space gives an empty last_name.
            int space = name.IndexOf(' ');
            string firstName = space < 0 ? name : name.Substring(0, space);
            string lastName = space < 0 ? "" : name.Substring(space + 1).Trim();

            var known = new Dictionary<string, object>
            {
                { "id", AccessToken.CurrentAccessToken.UserId },
                { "name", name },
                { "first_name", firstName },
                { "last_name", lastName },
            };
            string[] asked = string.IsNullOrEmpty(fields) ? new[] { "id", "name" } : fields.Split(',');
            var profile = new Dictionary<string, object>();
            foreach (string field in asked)
            {
                object value;
                if (known.TryGetValue(field.Trim(), out value))
                    profile[field.Trim()] = value;
            }
            if (!profile.ContainsKey("id"))
                profile["id"] = known["id"];
            return profile;
        }

        private static string QueryValue(string queryString, string key)
        {
            foreach (string pair in queryString.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && Uri.UnescapeDataString(pair.Substring(0, eq)) == key)
                    return Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            return null;
        }

        private static string UserId()
        {
            string id = Environment.GetEnvironmentVariable("FB_USER_ID");
            return string.IsNullOrEmpty(id) ? DefaultUserId : id.Trim();
        }

        private static void CheckInitialized()
        {
            if (!IsInitialized)
                throw new InvalidOperationException("Facebook object is not yet loaded.  Did you call FB.Init()?");
        }
    }
}
