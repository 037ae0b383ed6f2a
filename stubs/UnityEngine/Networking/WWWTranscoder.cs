// Stand-in for Unity's WWWTranscoder: the URL encoding that WWWForm and UnityWebRequest.Post(url, string) apply.
using System.Text;

namespace UnityEngine.Networking
{
    internal static class WWWTranscoder
    {
        private const string Forbidden = " @&;:<>=?\"'/\\!#%+$,{}|^[]`";
        private const string HexChars = "0123456789ABCDEF";

        // Printable ASCII but the forbidden characters stays; space becomes '+'; the rest becomes %XX of its UTF-8 bytes.
        public static string DataEncode(string toEncode)
        {
            if (string.IsNullOrEmpty(toEncode))
                return toEncode ?? "";
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(toEncode))
            {
                char c = (char)b;
                if (c == ' ')
                    sb.Append('+');
                else if (b < 0x20 || b > 0x7E || Forbidden.IndexOf(c) >= 0)
                    sb.Append('%').Append(HexChars[b >> 4]).Append(HexChars[b & 15]);
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
