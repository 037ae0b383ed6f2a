// Stand-in for the game's server API: login, time, user data, scores, gifts, weekly rank rewards, gift codes and ad offers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// Answers each path the game and its Android side call. Every JSON answer has the shape
    /// <c>{"code":0,"msg":"ok","data":{...}}</c>; code 0 is success. A request the server cannot
    /// take (bad JSON, unknown user, wrong method) gets an HTTP error status with the same shape;
    /// a refusal the caller is meant to read (gift codes, rank rewards) comes with HTTP 200 and its
    /// own code.
    /// </summary>
    public class GameApi
    {
        public const int AuthFacebook = 1;
        public const int AuthGuest = 3;

        readonly DataStore store;

        public GameApi(DataStore store)
        {
            this.store = store;
        }

        /// <summary>The server's clock (tests may replace it).</summary>
        public Func<DateTimeOffset> Clock { get; set; } = () => DateTimeOffset.UtcNow;

        public DataStore Store
        {
            get { return store; }
        }

        public HttpResponse Handle(HttpRequest request)
        {
            try
            {
                lock (store.Lock)
                {
                    return Route(request);
                }
            }
            catch (ApiError e)
            {
                return Fail(e.Status, e.Status, e.Message);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[GameServer] error: " + e);
                return Fail(500, 500, "server error");
            }
        }

        HttpResponse Route(HttpRequest request)
        {
            string path = request.Path.ToLowerInvariant();
            switch (path)
            {
                case "user/login":
                    Expect(request, "POST");
                    return Login(ParseBody(request));
                case "config/tssca":
                    Expect(request, "GET");
                    return Ok(new JsonObject { ["ts"] = Clock().ToUnixTimeSeconds() });
                case "con/udd":
                    Expect(request, "GET");
                    return GetUserData(request);
                case "con/udu":
                    Expect(request, "POST", "PUT");
                    return PostUserData(request);
                case "level/dataupload":
                    Expect(request, "POST");
                    return UploadScore(ParseBody(request));
                case "user/sendgift":
                    Expect(request, "POST");
                    return SendGift(ParseBody(request));
                case "level/rewardreceive":
                    Expect(request, "POST");
                    return ReceiveWeeklyRankReward(ParseBody(request));
                case "giftcode/verify":
                    Expect(request, "POST");
                    return VerifyGiftCode(ParseBody(request));
                case "ads/transferflow":
                    Expect(request, "GET");
                    return TransferFlowOffers(request);
            }
            if (path.StartsWith("ads/img/", StringComparison.Ordinal) && path.EndsWith(".png", StringComparison.Ordinal))
            {
                Expect(request, "GET");
                return OfferImage(path.Substring("ads/img/".Length, path.Length - "ads/img/".Length - ".png".Length));
            }
            throw new ApiError(404, "no such path: /" + request.Path);
        }

        // ---- user/login ----

        /// <summary>
        /// Facebook (authType 1): finds the user by uniqId; else binds the signed-in guest named by
        /// userId to this Facebook id; else makes a new user. Guest (authType 3): makes a new user.
        /// isFirstLogin is true when no user had this Facebook id before.
        /// </summary>
        HttpResponse Login(JsonObject body)
        {
            int authType = GetInt(body, "authType", 0);
            long now = Clock().ToUnixTimeSeconds();
            JsonObject user;
            bool isFirstLogin;
            if (authType == AuthFacebook)
            {
                string uniqId = GetString(body, "uniqId");
                if (string.IsNullOrEmpty(uniqId))
                {
                    throw new ApiError(400, "uniqId is required for a Facebook login");
                }
                user = store.Users.Select(p => p.Value as JsonObject)
                    .FirstOrDefault(u => u != null && GetInt(u, "authType", 0) == AuthFacebook && GetString(u, "uniqId") == uniqId);
                isFirstLogin = user == null;
                if (user == null)
                {
                    JsonObject current = store.FindUser(GetString(body, "userId"));
                    if (current != null && GetInt(current, "authType", 0) == AuthGuest)
                    {
                        user = current;
                    }
                    else
                    {
                        user = NewUser(now);
                    }
                    user["authType"] = AuthFacebook;
                    user["uniqId"] = uniqId;
                }
                user["firstName"] = GetString(body, "firstName") ?? "";
                user["lastName"] = GetString(body, "lastName") ?? "";
                user["name"] = (GetString(user, "firstName") + " " + GetString(user, "lastName")).Trim();
                user["profileUrl"] = GetString(body, "profileUrl") ?? "";
                user["email"] = GetString(body, "email") ?? "";
            }
            else if (authType == AuthGuest)
            {
                user = NewUser(now);
                user["authType"] = AuthGuest;
                string name = GetString(body, "name");
                user["name"] = string.IsNullOrEmpty(name) ? "Guest" + GetString(user, "userId") : name;
                user["profileUrl"] = "";
                isFirstLogin = true;
            }
            else
            {
                throw new ApiError(400, "unsupported authType " + authType);
            }
            user["lastLoginAt"] = now;
            store.Save();

            return Ok(new JsonObject
            {
                ["userId"] = GetString(user, "userId"),
                ["authType"] = GetInt(user, "authType", 0),
                ["name"] = GetString(user, "name") ?? "",
                ["firstName"] = GetString(user, "firstName") ?? "",
                ["lastName"] = GetString(user, "lastName") ?? "",
                ["profileUrl"] = GetString(user, "profileUrl") ?? "",
                ["email"] = GetString(user, "email") ?? "",
                ["isFirstLogin"] = isFirstLogin,
            });
        }

        JsonObject NewUser(long now)
        {
            string id = store.NextId("nextUserId").ToString(CultureInfo.InvariantCulture);
            var user = new JsonObject
            {
                ["userId"] = id,
                ["createdAt"] = now,
                ["data"] = new JsonObject(),
                ["scores"] = new JsonObject(),
                ["totalStars"] = 0,
                ["maxLevel"] = 0,
                ["weekStars"] = new JsonObject(),
                ["rankRewards"] = new JsonObject(),
                ["gifts"] = new JsonArray(),
            };
            store.Users[id] = user;
            return user;
        }

        // ---- con/udd, con/udu: the user's saved game data ----

        HttpResponse GetUserData(HttpRequest request)
        {
            JsonObject user = RequireUser(QueryValue(request, "userid"));
            JsonObject data = user["data"] as JsonObject ?? new JsonObject();
            return Ok(data.DeepClone());
        }

        /// <summary>Keeps the posted object's "data" member (or the whole object) as the user's data.</summary>
        HttpResponse PostUserData(HttpRequest request)
        {
            JsonObject user = RequireUser(QueryValue(request, "userid"));
            JsonObject body = ParseBody(request);
            JsonObject data = body["data"] as JsonObject ?? body;
            long now = Clock().ToUnixTimeSeconds();
            user["data"] = data.DeepClone();
            user["dataUpdatedAt"] = now;
            store.Save();
            return Ok(new JsonObject { ["updatedAt"] = now });
        }

        // ---- level/dataUpload: scores ----

        /// <summary>
        /// Keeps the best stars of each level, the total and the highest level; stars gained over a
        /// level's best count towards the current week's rank.
        /// </summary>
        HttpResponse UploadScore(JsonObject body)
        {
            JsonObject user = RequireUser(GetString(body, "userId"));
            int level = GetInt(body, "level", 0);
            int stars = GetInt(body, "stars", 0);
            if (level <= 0 || stars < 0)
            {
                throw new ApiError(400, "level and stars are required");
            }
            JsonObject scores = Child(user, "scores");
            string key = level.ToString(CultureInfo.InvariantCulture);
            int best = GetInt(scores, key, 0);
            int gained = Math.Max(0, stars - best);
            scores[key] = Math.Max(best, stars);
            user["totalStars"] = GetInt(body, "totalStars", GetInt(user, "totalStars", 0));
            user["maxLevel"] = Math.Max(level, GetInt(user, "maxLevel", 0));
            JsonObject weekStars = Child(user, "weekStars");
            string week = WeekKey(Clock());
            weekStars[week] = GetInt(weekStars, week, 0) + gained;
            store.Save();
            return Ok(new JsonObject
            {
                ["level"] = level,
                ["stars"] = GetInt(scores, key, 0),
                ["totalStars"] = GetInt(user, "totalStars", 0),
                ["week"] = week,
                ["weekStars"] = GetInt(weekStars, week, 0),
            });
        }

        // ---- user/sendGift ----

        HttpResponse SendGift(JsonObject body)
        {
            JsonObject from = RequireUser(GetString(body, "fromUserId"));
            JsonObject to = RequireUser(GetString(body, "toUserId"));
            if (ReferenceEquals(from, to))
            {
                throw new ApiError(400, "a gift needs another user");
            }
            int count = GetInt(body, "giftCount", 0);
            if (count <= 0)
            {
                throw new ApiError(400, "giftCount must be positive");
            }
            long giftId = store.NextId("nextGiftId");
            Child(to, "gifts", true).AsArray().Add(new JsonObject
            {
                ["giftId"] = giftId,
                ["fromUserId"] = GetString(from, "userId"),
                ["giftType"] = GetInt(body, "giftType", 0),
                ["giftCount"] = count,
                ["sentAt"] = Clock().ToUnixTimeSeconds(),
            });
            store.Save();
            return Ok(new JsonObject { ["giftId"] = giftId });
        }

        // ---- level/rewardReceive: weekly rank reward ----

        /// <summary>
        /// Pays once a week for last week's rank among the users who gained stars in it:
        /// 1st 300 diamonds, 2nd 200, 3rd 100, 4th-10th 50, others 20. Code 201: no stars last week;
        /// code 202: already received.
        /// </summary>
        HttpResponse ReceiveWeeklyRankReward(JsonObject body)
        {
            JsonObject user = RequireUser(GetString(body, "userId"));
            string week = WeekKey(Clock().AddDays(-7));
            JsonObject rewards = Child(user, "rankRewards");
            if (rewards[week] != null)
            {
                return Refuse(202, "The reward of week " + week + " has already been received.");
            }
            var ranking = store.Users.Select(p => p.Value as JsonObject)
                .Where(u => u != null && u["weekStars"] is JsonObject && GetInt(u["weekStars"].AsObject(), week, 0) > 0)
                .OrderByDescending(u => GetInt(u["weekStars"].AsObject(), week, 0))
                .ThenBy(u => GetString(u, "userId"), StringComparer.Ordinal)
                .ToList();
            int index = ranking.IndexOf(user);
            if (index < 0)
            {
                return Refuse(201, "No rank in week " + week + ".");
            }
            int rank = index + 1;
            int diamond = rank == 1 ? 300 : rank == 2 ? 200 : rank == 3 ? 100 : rank <= 10 ? 50 : 20;
            rewards[week] = new JsonObject
            {
                ["rank"] = rank,
                ["diamond"] = diamond,
                ["receivedAt"] = Clock().ToUnixTimeSeconds(),
            };
            store.Save();
            return Ok(new JsonObject
            {
                ["week"] = week,
                ["rank"] = rank,
                ["stars"] = GetInt(Child(user, "weekStars"), week, 0),
                ["diamond"] = diamond,
            });
        }

        static string WeekKey(DateTimeOffset time)
        {
            DateTime utc = time.UtcDateTime;
            return string.Format(CultureInfo.InvariantCulture, "{0}-W{1:00}", ISOWeek.GetYear(utc), ISOWeek.GetWeekOfYear(utc));
        }

        // ---- giftcode/verify (asked by the Android side) ----

        /// <summary>
        /// Checks a gift code for one user (userId, else the device id). Codes: 0 paid, with
        /// data.params.diamond; 101 no such code; 201 malformed code; 301 no user given or the code
        /// has run out; 302 expired; 303 already used by this user.
        /// </summary>
        HttpResponse VerifyGiftCode(JsonObject body)
        {
            string code = (GetString(body, "code") ?? "").Trim().ToUpperInvariant();
            string owner = GetString(body, "userId");
            if (string.IsNullOrEmpty(owner))
            {
                owner = GetString(body, "deviceId");
            }
            if (code.Length < 4 || code.Length > 20 || !code.All(char.IsAsciiLetterOrDigit))
            {
                return Refuse(201, "Invalid gift code.");
            }
            if (string.IsNullOrEmpty(owner))
            {
                return Refuse(301, "Gift code check failed.");
            }
            JsonObject entry = store.GiftCodes.OfType<JsonObject>()
                .FirstOrDefault(c => string.Equals(GetString(c, "code"), code, StringComparison.OrdinalIgnoreCase));
            if (entry == null)
            {
                return Refuse(101, "This gift code does not exist.");
            }
            string expires = GetString(entry, "expires");
            DateTimeOffset expiry;
            if (!string.IsNullOrEmpty(expires)
                && DateTimeOffset.TryParse(expires, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out expiry)
                && Clock() > expiry)
            {
                return Refuse(302, "This gift code has expired.");
            }
            JsonArray redeemedBy = Child(entry, "redeemedBy", true).AsArray();
            if (redeemedBy.OfType<JsonValue>().Any(n => n.GetValueKind() == JsonValueKind.String && n.GetValue<string>() == owner))
            {
                return Refuse(303, "This gift code has already been used.");
            }
            int maxUses = GetInt(entry, "maxUses", 0);
            if (maxUses > 0 && redeemedBy.Count >= maxUses)
            {
                return Refuse(301, "This gift code has run out.");
            }
            redeemedBy.Add(owner);
            store.Save();
            return Ok(new JsonObject
            {
                ["code"] = GetString(entry, "code"),
                ["params"] = new JsonObject { ["diamond"] = GetInt(entry, "diamond", 0) },
            });
        }

        // ---- ads/transferflow, ads/img: in-house ad offers (asked by the Android side) ----

        /// <summary>The offers as the game's TransferFlowAd reads them: {"offers":[...]}, images on this server.</summary>
        HttpResponse TransferFlowOffers(HttpRequest request)
        {
            var offers = new JsonArray();
            foreach (JsonObject offer in store.Offers.OfType<JsonObject>())
            {
                var copy = offer.DeepClone().AsObject();
                copy.Remove("color");
                string image = "http://" + request.Host + "/ads/img/" + GetInt(offer, "id", 0).ToString(CultureInfo.InvariantCulture) + ".png";
                copy["iconUrl"] = image;
                copy["imgUrl"] = image;
                copy["indexImgUrl"] = "";
                copy["videoUrl"] = "";
                offers.Add(copy);
            }
            return HttpResponse.Json(200, new JsonObject { ["offers"] = offers }.ToJsonString());
        }

        HttpResponse OfferImage(string id)
        {
            JsonObject offer = store.Offers.OfType<JsonObject>()
                .FirstOrDefault(o => GetInt(o, "id", 0).ToString(CultureInfo.InvariantCulture) == id);
            if (offer == null)
            {
                throw new ApiError(404, "no such image");
            }
            return new HttpResponse
            {
                Status = 200,
                ContentType = "image/png",
                Body = Png.Solid(64, 32, GetString(offer, "color") ?? "#808080"),
            };
        }

        // ---- helpers ----

        static HttpResponse Ok(JsonNode data)
        {
            return HttpResponse.Json(200, new JsonObject { ["code"] = 0, ["msg"] = "ok", ["data"] = data }.ToJsonString());
        }

        static HttpResponse Refuse(int code, string msg)
        {
            return HttpResponse.Json(200, new JsonObject { ["code"] = code, ["msg"] = msg }.ToJsonString());
        }

        static HttpResponse Fail(int status, int code, string msg)
        {
            return HttpResponse.Json(status, new JsonObject { ["code"] = code, ["msg"] = msg }.ToJsonString());
        }

        static void Expect(HttpRequest request, params string[] methods)
        {
            if (!methods.Contains(request.Method))
            {
                throw new ApiError(405, request.Method + " is not allowed on /" + request.Path);
            }
        }

        static JsonObject ParseBody(HttpRequest request)
        {
            JsonObject body;
            try
            {
                body = JsonNode.Parse(request.BodyText) as JsonObject;
            }
            catch (JsonException)
            {
                body = null;
            }
            if (body == null)
            {
                throw new ApiError(400, "the body must be a JSON object");
            }
            return body;
        }

        static string QueryValue(HttpRequest request, string name)
        {
            string value;
            return request.Query.TryGetValue(name, out value) ? value : null;
        }

        JsonObject RequireUser(string userId)
        {
            if (string.IsNullOrEmpty(userId))
            {
                throw new ApiError(400, "userId is required");
            }
            JsonObject user = store.FindUser(userId);
            if (user == null)
            {
                throw new ApiError(404, "no user " + userId);
            }
            return user;
        }

        static JsonNode Child(JsonObject parent, string name, bool array = false)
        {
            JsonNode child = parent[name];
            if (child == null || (array ? !(child is JsonArray) : !(child is JsonObject)))
            {
                child = array ? (JsonNode)new JsonArray() : new JsonObject();
                parent[name] = child;
            }
            return child;
        }

        static JsonObject Child(JsonObject parent, string name)
        {
            return Child(parent, name, false).AsObject();
        }

        /// <summary>A member as text, whether it was sent as a string or a number; null when absent.</summary>
        static string GetString(JsonObject node, string name)
        {
            JsonValue value = node[name] as JsonValue;
            if (value == null)
            {
                return null;
            }
            switch (value.GetValueKind())
            {
                case JsonValueKind.String:
                    return value.GetValue<string>();
                case JsonValueKind.Number:
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return value.ToJsonString();
                default:
                    return null;
            }
        }

        /// <summary>A member as a whole number, whether sent as a number or numeric text.</summary>
        static int GetInt(JsonObject node, string name, int fallback)
        {
            JsonValue value = node[name] as JsonValue;
            if (value == null)
            {
                return fallback;
            }
            if (value.GetValueKind() == JsonValueKind.Number)
            {
                return (int)double.Parse(value.ToJsonString(), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            int parsed;
            if (value.GetValueKind() == JsonValueKind.String && int.TryParse(value.GetValue<string>(), NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
            {
                return parsed;
            }
            return fallback;
        }

        class ApiError : Exception
        {
            public ApiError(int status, string message) : base(message)
            {
                Status = status;
            }

            public int Status { get; private set; }
        }
    }
}
