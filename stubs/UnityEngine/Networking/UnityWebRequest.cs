// Stand-in for UnityEngine.Networking.UnityWebRequest: real HTTP through System.Net.Http.HttpClient (which honours http_proxy), file:// URLs read from disk, finished on the frame clock.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Unity's Result also has DataProcessingError, for a download handler that fails to
        /// process the data; this stub never reports it.
        /// </summary>
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
        }

        /// <summary>
        /// Unity also defines CREATE, DELETE and HEAD verb constants.
        /// </summary>
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";

        // One client for the app, as Unity keeps one network stack: its default handler takes the proxy from http_proxy/https_proxy.
        private static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
        {
            Timeout = Timeout.InfiniteTimeSpan,
        };

        private static readonly List<UnityWebRequest> s_Pending = new List<UnityWebRequest>();
        private static long s_FrameCount;

        private readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, string> m_ResponseHeaders;
        private string m_Url;
        private string m_Method = kHttpVerbGET;
        private bool m_Sent;
        private bool m_IsDone;
        private long m_SentFrame;
        private Task<Outcome> m_Task;
        private CancellationTokenSource m_Cancel;
        private bool m_Aborted;
        private UnityWebRequestAsyncOperation m_Operation;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url
        {
            get { return m_Url; }
            set
            {
                CheckNotSent();
                m_Url = value;
            }
        }

        public string method
        {
            get { return m_Method; }
            set
            {
                CheckNotSent();
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentException("Cannot set a UnityWebRequest's method to an empty or null string");
                m_Method = value.ToUpperInvariant();
            }
        }

        // Seconds; 0 waits for ever.
        public int timeout { get; set; }

        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }

        public bool isDone
        {
            get { return m_IsDone; }
        }

        public Result result { get; private set; }

        public bool isNetworkError
        {
            get { return result == Result.ConnectionError; }
        }

        public bool isHttpError
        {
            get { return result == Result.ProtocolError; }
        }

        public long responseCode { get; private set; }

        public string error { get; private set; }

        public void SetRequestHeader(string name, string value)
        {
            CheckNotSent();
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            if (value == null)
                throw new ArgumentException("Cannot set a Request header with a null");
            m_RequestHeaders[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Sent)
                throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            m_Sent = true;
            result = Result.InProgress;
            m_Operation = new UnityWebRequestAsyncOperation(this);
            m_Cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            // As in Unity, a file:// URL is read from disk.
            if (m_Url != null && m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = new Uri(m_Url).LocalPath;
                m_Task = Task.FromResult(System.IO.File.Exists(path)
                    ? new Outcome { Result = Result.Success, Body = System.IO.File.ReadAllBytes(path) }
                    : new Outcome { Result = Result.ConnectionError, Error = "Cannot connect to destination host" });
                Enqueue();
                return m_Operation;
            }
            HttpRequestMessage message;
            try
            {
                message = BuildMessage();
            }
            catch (Exception e)
            {
                m_Task = Task.FromResult(new Outcome { Result = Result.ConnectionError, Error = e is UriFormatException || e is InvalidOperationException ? "Malformed URL" : e.Message });
                Enqueue();
                return m_Operation;
            }
            m_Task = Task.Run(() => Send(message, m_Cancel.Token, downloadHandler != null));
            Enqueue();
            return m_Operation;
        }

        public void Abort()
        {
            if (!m_Sent || m_IsDone)
                return;
            m_Aborted = true;
            m_Cancel.Cancel();
        }

        public void Dispose()
        {
            Abort();
            // Both handlers are always disposed here; Unity disposes them only while
            // disposeDownloadHandlerOnDispose and disposeUploadHandlerOnDispose are true, which is
            // their default.
            if (downloadHandler != null)
                downloadHandler.Dispose();
            if (uploadHandler != null)
                uploadHandler.Dispose();
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        private void CheckNotSent()
        {
            if (m_Sent)
                throw new InvalidOperationException("UnityWebRequest has already been sent and its request parameters can no longer be modified");
        }

        private HttpRequestMessage BuildMessage()
        {
            if (string.IsNullOrEmpty(m_Url))
                throw new InvalidOperationException("URL is empty");
            string target = m_Url.Contains("://") ? m_Url : "http://" + m_Url;
            var message = new HttpRequestMessage(new HttpMethod(m_Method), new Uri(target));
            byte[] body = uploadHandler != null ? uploadHandler.data : null;
            if (body != null)
            {
                message.Content = new ByteArrayContent(body);
                string contentType = uploadHandler.contentType ?? "application/octet-stream";
                message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            foreach (KeyValuePair<string, string> header in m_RequestHeaders)
            {
                if (message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    continue;
                if (message.Content == null)
                    message.Content = new ByteArrayContent(new byte[0]);
                message.Content.Headers.Remove(header.Key);
                message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            return message;
        }

        private class Outcome
        {
            public Result Result;
            public long Code;
            public string Error;
            public byte[] Body;
            public Dictionary<string, string> Headers;
        }

        private static async Task<Outcome> Send(HttpRequestMessage message, CancellationToken cancel, bool readBody)
        {
            var outcome = new Outcome();
            try
            {
                using (HttpResponseMessage response = await s_Client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, cancel).ConfigureAwait(false))
                {
                    outcome.Code = (long)response.StatusCode;
                    outcome.Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers.Concat(response.Content.Headers))
                        outcome.Headers[header.Key] = string.Join(", ", header.Value);
                    outcome.Body = await response.Content.ReadAsByteArrayAsync(cancel).ConfigureAwait(false);
                    if (!readBody)
                        outcome.Body = null;
                    if (outcome.Code >= 400)
                    {
                        outcome.Result = Result.ProtocolError;
                        outcome.Error = "HTTP/" + response.Version.ToString(2) + " " + outcome.Code + " " + response.ReasonPhrase;
                    }
                    else
                    {
                        outcome.Result = Result.Success;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                outcome.Result = Result.ConnectionError;
                outcome.Error = "Request timeout";
            }
            catch (HttpRequestException e)
            {
                outcome.Result = Result.ConnectionError;
                SocketException socket = e.InnerException as SocketException;
                if (socket != null && (socket.SocketErrorCode == SocketError.HostNotFound || socket.SocketErrorCode == SocketError.NoData || socket.SocketErrorCode == SocketError.TryAgain))
                    outcome.Error = "Cannot resolve destination host";
                else
                    outcome.Error = "Cannot connect to destination host";
            }
            catch (Exception e)
            {
                outcome.Result = Result.ConnectionError;
                outcome.Error = "Unknown Error: " + e.Message;
            }
            finally
            {
                message.Dispose();
            }
            return outcome;
        }

        private void Enqueue()
        {
            m_SentFrame = s_FrameCount;
            s_Pending.Add(this);
            // Re-subscribing keeps exactly one subscription, also after Engine.Reset.
            Engine.TweenUpdate -= OnFrame;
            Engine.TweenUpdate += OnFrame;
        }

        // Once a frame: requests sent in an earlier frame are given up to one frame of wall time to
        // finish; those that have finished complete now, so a response arrives a frame or more after sending.
        private static void OnFrame(float deltaTime, float unscaledDeltaTime)
        {
            s_FrameCount++;
            if (s_Pending.Count == 0)
                return;
            var due = s_Pending.Where(r => r.m_SentFrame < s_FrameCount).ToList();
            if (due.Count == 0)
                return;
            var budget = Stopwatch.StartNew();
            long frameMs = Math.Max(1L, (long)(Engine.FrameTime * 1000f));
            foreach (UnityWebRequest request in due)
            {
                // The main thread blocks here for up to one frame's time waiting on responses;
                // Unity's requests never block the frame and simply finish on a later one.
                long left = frameMs - budget.ElapsedMilliseconds;
                if (left > 0)
                    request.m_Task.Wait(TimeSpan.FromMilliseconds(left));
            }
            foreach (UnityWebRequest request in due)
            {
                if (!request.m_Task.IsCompleted)
                    continue;
                s_Pending.Remove(request);
                try
                {
                    request.Complete(request.m_Task.Result);
                }
                catch (Exception e)
                {
                    Lifecycle.Report(e);
                }
            }
        }

        private void Complete(Outcome outcome)
        {
            responseCode = outcome.Code;
            m_ResponseHeaders = outcome.Headers;
            result = outcome.Result;
            error = outcome.Error;
            if (m_Aborted)
            {
                result = Result.ConnectionError;
                error = "Request aborted";
            }
            if (downloadHandler != null && outcome.Body != null)
                downloadHandler.ReceiveData(outcome.Body);
            m_IsDone = true;
            m_Cancel.Dispose();
            m_Operation.Finish();
        }
    }
}
