// Stand-in for the game's server database: users, their data, gift codes and ad offers in one JSON file.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// The server's state as one JSON document, read from its file when first opened and written
    /// back after every change. A missing file starts from the seed tables (gift codes and in-house
    /// ad offers), which may then be edited in the file.
    /// </summary>
    public class DataStore
    {
        static readonly JsonSerializerOptions WriteOptions = new JsonSerializerOptions { WriteIndented = true };

        public DataStore(string path)
        {
            FilePath = Path.GetFullPath(path);
            Root = Load();
        }

        public string FilePath { get; private set; }

        /// <summary>Lock this while reading or changing Root.</summary>
        public object Lock { get; } = new object();

        public JsonObject Root { get; private set; }

        public JsonObject Users
        {
            get { return Root["users"].AsObject(); }
        }

        public JsonArray GiftCodes
        {
            get { return Root["giftCodes"].AsArray(); }
        }

        public JsonArray Offers
        {
            get { return Root["offers"].AsArray(); }
        }

        /// <summary>Takes the next number of the named counter (e.g. "nextUserId").</summary>
        public long NextId(string counter)
        {
            long id = long.Parse(Root[counter].ToJsonString(), System.Globalization.CultureInfo.InvariantCulture);
            Root[counter] = id + 1;
            return id;
        }

        public JsonObject FindUser(string userId)
        {
            if (string.IsNullOrEmpty(userId))
            {
                return null;
            }
            JsonNode user;
            return Users.TryGetPropertyValue(userId, out user) ? user as JsonObject : null;
        }

        public void Save()
        {
            string dir = Path.GetDirectoryName(FilePath);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            string temp = FilePath + ".tmp";
            File.WriteAllText(temp, Root.ToJsonString(WriteOptions));
            File.Move(temp, FilePath, true);
        }

        JsonObject Load()
        {
            JsonObject root = null;
            if (File.Exists(FilePath))
            {
                root = JsonNode.Parse(File.ReadAllText(FilePath)) as JsonObject;
            }
            if (root == null)
            {
                root = new JsonObject();
            }
            if (!(root["users"] is JsonObject))
            {
                root["users"] = new JsonObject();
            }
            if (root["nextUserId"] == null)
            {
                root["nextUserId"] = 100001L;
            }
            if (root["nextGiftId"] == null)
            {
                root["nextGiftId"] = 1L;
            }
            if (!(root["giftCodes"] is JsonArray))
            {
                root["giftCodes"] = SeedGiftCodes();
            }
            if (!(root["offers"] is JsonArray))
            {
                root["offers"] = SeedOffers();
            }
            return root;
        }

        /// <summary>
        /// Gift codes: diamonds paid; maxUses 0 for no limit on redemptions in total; expires, when
        /// present, as an ISO-8601 time after which the code is refused.
        /// </summary>
        static JsonArray SeedGiftCodes()
        {
            return new JsonArray
            {
                GiftCode("WELCOME100", 100, 0, null),
                GiftCode("PRISON50", 50, 0, null),
                GiftCode("CAPTAIN200", 200, 1, null),
                GiftCode("ESCAPE2020", 300, 0, "2020-12-31T23:59:59Z"),
            };
        }

        static JsonObject GiftCode(string code, int diamond, int maxUses, string expires)
        {
            var node = new JsonObject
            {
                ["code"] = code,
                ["diamond"] = diamond,
                ["maxUses"] = maxUses,
                ["redeemedBy"] = new JsonArray(),
            };
            if (expires != null)
            {
                node["expires"] = expires;
            }
            return node;
        }

        /// <summary>In-house ad offers; their images are drawn by the server in the offer's colour.</summary>
        static JsonArray SeedOffers()
        {
            return new JsonArray
            {
                Offer(1, 301, 70, "com.example.word.tower", "Word Tower", "Stack letters into the longest words", "#3A7BD5"),
                Offer(2, 302, 30, "com.example.letter.garden", "Letter Garden", "Grow a garden one word at a time", "#4CAF50"),
            };
        }

        static JsonObject Offer(int id, int appId, int weight, string pkg, string title, string desc, string color)
        {
            return new JsonObject
            {
                ["id"] = id,
                ["appId"] = appId,
                ["weight"] = weight,
                ["priority"] = 1,
                ["adType"] = 2,
                ["pkg"] = pkg,
                ["title"] = title,
                ["desc"] = desc,
                ["callToAction"] = "Play Now",
                ["link"] = "market://details?id=" + pkg,
                ["color"] = color,
            };
        }
    }
}
