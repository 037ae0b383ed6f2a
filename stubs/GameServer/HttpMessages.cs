// Stand-in for the game's server host: the request and response of one HTTP exchange.
using System;
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
    public class HttpRequest
    {
        public string Method { get; private set; }

        /// <summary>The path without its leading slash, e.g. "user/login".</summary>
        public string Path { get; private set; }

        /// <summary>"?a=1&amp;b=2" as sent, or empty.</summary>
        public string RawQuery { get; private set; }

        /// <summary>The host the client asked for (from an absolute URL or the Host header).</summary>
        public string Host { get; private set; }

        public Dictionary<string, string> Query { get; private set; }
        public Dictionary<string, string> Headers { get; private set; }
        public byte[] Body { get; set; }
        public bool KeepAlive { get; private set; }

        public string BodyText
        {
            get { return Body == null ? "" : Encoding.UTF8.GetString(Body); }
        }

        public static HttpRequest Create(string method, string target, string version, Dictionary<string, string> headers)
        {
            string host;
            headers.TryGetValue("Host", out host);
            string pathAndQuery;
            if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || target.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Uri uri;
                if (!Uri.TryCreate(target, UriKind.Absolute, out uri))
                {
                    return null;
                }
                host = uri.Authority;
                pathAndQuery = uri.PathAndQuery;
            }
            else if (target.StartsWith("/", StringComparison.Ordinal))
            {
                pathAndQuery = target;
            }
            else if (method == "CONNECT")
            {
                pathAndQuery = "/";
                host = target;
            }
            else
            {
                return null;
            }

            int q = pathAndQuery.IndexOf('?');
            string path = q >= 0 ? pathAndQuery.Substring(0, q) : pathAndQuery;
            string rawQuery = q >= 0 ? pathAndQuery.Substring(q) : "";

            string connection = Header(headers, "Connection") ?? Header(headers, "Proxy-Connection") ?? "";
            bool keepAlive = version == "HTTP/1.1"
                ? connection.IndexOf("close", StringComparison.OrdinalIgnoreCase) < 0
                : connection.IndexOf("keep-alive", StringComparison.OrdinalIgnoreCase) >= 0;

            return new HttpRequest
            {
                Method = method,
                Path = Uri.UnescapeDataString(path).Trim('/'),
                RawQuery = rawQuery,
                Host = string.IsNullOrEmpty(host) ? "localhost" : host,
                Query = ParseQuery(rawQuery),
                Headers = headers,
                KeepAlive = keepAlive,
            };
        }

        static string Header(Dictionary<string, string> headers, string name)
        {
            string value;
            return headers.TryGetValue(name, out value) ? value : null;
        }

        static Dictionary<string, string> ParseQuery(string rawQuery)
        {
            var query = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (string pair in rawQuery.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq >= 0 ? pair.Substring(0, eq) : pair;
                string value = eq >= 0 ? pair.Substring(eq + 1) : "";
                query[Unescape(key)] = Unescape(value);
            }
            return query;
        }

        static string Unescape(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }

    public class HttpResponse
    {
        public int Status { get; set; }
        public string ContentType { get; set; }
        public byte[] Body { get; set; }

        public static HttpResponse Json(int status, string json)
        {
            return new HttpResponse
            {
                Status = status,
                ContentType = "application/json; charset=utf-8",
                Body = Encoding.UTF8.GetBytes(json),
            };
        }
    }
}
