// Stand-in for the Android app's own HTTP calls to the game server (gift codes, time, ad offers).
using System;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace AndroidStandIn
{
    /// <summary>
    /// Requests to the game server: to GAME_SERVER_URL when set, else to the game's own domain,
    /// which the standard http_proxy variable points at the server stand-in, as for the game.
    /// Each call waits for its answer (at most 10 seconds); the callers hand the answer to Unity on
    /// a later frame.
    /// </summary>
    public static class ServerConnection
    {
        public const string UrlVariable = "GAME_SERVER_URL";
        public const string DefaultUrl = "http://api.gameserver.example/";

        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public class Answer
        {
            /// <summary>True when the server answered with a 2xx status.</summary>
            public bool Ok;

            /// <summary>The HTTP status, 0 when the server was not reached.</summary>
            public int Status;

            public string Text;
            public string Error;
        }

        public static string BaseUrl
        {
            get
            {
                string url = Launch.Setting(UrlVariable) ?? DefaultUrl;
                return url.EndsWith("/", StringComparison.Ordinal) ? url : url + "/";
            }
        }

        public static Answer Get(string path)
        {
            return Send(new HttpRequestMessage(HttpMethod.Get, BaseUrl + path));
        }

        public static Answer PostJson(string path, string json)
        {
            var message = new HttpRequestMessage(HttpMethod.Post, BaseUrl + path)
            {
                Content = new StringContent(json, Encoding.UTF8, "application/json"),
            };
            return Send(message);
        }

        static Answer Send(HttpRequestMessage message)
        {
            var answer = new Answer();
            try
            {
                using (message)
                using (HttpResponseMessage response = client.Send(message, CancellationToken.None))
                {
                    answer.Status = (int)response.StatusCode;
                    answer.Ok = response.IsSuccessStatusCode;
                    using (var reader = new System.IO.StreamReader(response.Content.ReadAsStream(), Encoding.UTF8))
                    {
                        answer.Text = reader.ReadToEnd();
                    }
                    if (!answer.Ok)
                    {
                        answer.Error = "HTTP " + answer.Status;
                    }
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException || e is InvalidOperationException)
            {
                answer.Error = e.Message;
            }
            return answer;
        }
    }
}
