// Stand-in for Facebook.Unity.Utilities: the ToJson extension for result dictionaries.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity
{
    public static class Utilities
    {
        public static string ToJson(this IDictionary<string, object> dictionary)
        {
            return JsonSerializer.Serialize(dictionary);
        }
    }
}
