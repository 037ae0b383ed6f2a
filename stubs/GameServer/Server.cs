// Stand-in for the game's server host: a minimal HTTP/1.1 server on 127.0.0.1 that also takes proxy-style requests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Listens on 127.0.0.1 and answers each request through <see cref="GameApi"/>. Requests may name
    /// the path alone (<c>GET /config/tssca</c>) or, as a client sends them through an HTTP proxy,
    /// the whole URL (<c>POST http://api.gameserver.example/user/login</c>); both are routed by path.
    /// </summary>
    public class Server : IDisposable
    {
        const int MaxLineLength = 16 * 1024;
        const int MaxBodyLength = 4 * 1024 * 1024;

        readonly object connectionsLock = new object();
        readonly HashSet<TcpClient> connections = new HashSet<TcpClient>();
        TcpListener listener;
        Thread acceptThread;
        volatile bool running;

        public Server(string dataPath)
        {
            Api = new GameApi(new DataStore(dataPath));
        }

        public GameApi Api { get; private set; }

        /// <summary>The port listened on (the one picked by the system when Start was given 0).</summary>
        public int Port { get; private set; }

        /// <summary>Writes one line a request to standard error when true.</summary>
        public bool LogRequests { get; set; } = true;

        public void Start(int port)
        {
            if (running)
            {
                throw new InvalidOperationException("Server already started");
            }
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            running = true;
            acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer accept" };
            acceptThread.Start();
        }

        public void Stop()
        {
            if (!running)
            {
                return;
            }
            running = false;
            listener.Stop();
            lock (connectionsLock)
            {
                foreach (TcpClient client in connections)
                {
                    client.Close();
                }
                connections.Clear();
            }
            acceptThread.Join(2000);
        }

        public void Dispose()
        {
            Stop();
        }

        void AcceptLoop()
        {
            while (running)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                lock (connectionsLock)
                {
                    connections.Add(client);
                }
                var thread = new Thread(() => Serve(client)) { IsBackground = true, Name = "GameServer connection" };
                thread.Start();
            }
        }

        void Serve(TcpClient client)
        {
            try
            {
                client.ReceiveTimeout = 60000;
                client.NoDelay = true;
                using (NetworkStream stream = client.GetStream())
                {
                    var reader = new RequestReader(stream);
                    bool keepAlive = true;
                    while (running && keepAlive)
                    {
                        HttpRequest request;
                        try
                        {
                            request = reader.Read(stream);
                        }
                        catch (BadRequestException e)
                        {
                            Write(stream, HttpResponse.Json(400, "{\"code\":400,\"msg\":\"" + e.Message + "\"}"), false);
                            break;
                        }
                        if (request == null)
                        {
                            break;
                        }
                        keepAlive = request.KeepAlive;
                        HttpResponse response;
                        if (request.Method == "CONNECT")
                        {
                            response = HttpResponse.Json(405, "{\"code\":405,\"msg\":\"CONNECT is not supported\"}");
                            keepAlive = false;
                        }
                        else
                        {
                            response = Api.Handle(request);
                        }
                        Write(stream, response, keepAlive);
                        if (LogRequests)
                        {
                            Console.Error.WriteLine("[GameServer] " + request.Method + " /" + request.Path + request.RawQuery + " -> " + response.Status);
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                lock (connectionsLock)
                {
                    connections.Remove(client);
                }
                client.Close();
            }
        }

        static void Write(Stream stream, HttpResponse response, bool keepAlive)
        {
            var head = new StringBuilder();
            head.Append("HTTP/1.1 ").Append(response.Status).Append(' ').Append(ReasonPhrase(response.Status)).Append("\r\n");
            head.Append("Content-Type: ").Append(response.ContentType).Append("\r\n");
            head.Append("Content-Length: ").Append(response.Body.Length.ToString(CultureInfo.InvariantCulture)).Append("\r\n");
            head.Append("Date: ").Append(DateTime.UtcNow.ToString("r", CultureInfo.InvariantCulture)).Append("\r\n");
            head.Append("Server: GameServer\r\n");
            head.Append("Connection: ").Append(keepAlive ? "keep-alive" : "close").Append("\r\n\r\n");
            byte[] headBytes = Encoding.ASCII.GetBytes(head.ToString());
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(response.Body, 0, response.Body.Length);
            stream.Flush();
        }

        static string ReasonPhrase(int status)
        {
            switch (status)
            {
                case 100: return "Continue";
                case 200: return "OK";
                case 400: return "Bad Request";
                case 404: return "Not Found";
                case 405: return "Method Not Allowed";
                case 413: return "Payload Too Large";
                case 500: return "Internal Server Error";
                default: return "Status";
            }
        }

        class BadRequestException : Exception
        {
            public BadRequestException(string message) : base(message)
            {
            }
        }

        /// <summary>Reads requests off one connection: request line, headers, then the body.</summary>
        class RequestReader
        {
            readonly Stream stream;
            readonly byte[] buffer = new byte[8192];
            int start;
            int end;

            public RequestReader(Stream stream)
            {
                this.stream = stream;
            }

            /// <summary>The next request, or null when the client has closed the connection.</summary>
            public HttpRequest Read(Stream output)
            {
                string requestLine = ReadLine();
                while (requestLine != null && requestLine.Length == 0)
                {
                    requestLine = ReadLine();
                }
                if (requestLine == null)
                {
                    return null;
                }
                string[] parts = requestLine.Split(' ');
                if (parts.Length != 3 || !parts[2].StartsWith("HTTP/", StringComparison.Ordinal))
                {
                    throw new BadRequestException("malformed request line");
                }
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                while (true)
                {
                    string line = ReadLine();
                    if (line == null)
                    {
                        return null;
                    }
                    if (line.Length == 0)
                    {
                        break;
                    }
                    int colon = line.IndexOf(':');
                    if (colon <= 0)
                    {
                        throw new BadRequestException("malformed header");
                    }
                    string name = line.Substring(0, colon).Trim();
                    string value = line.Substring(colon + 1).Trim();
                    headers[name] = headers.ContainsKey(name) ? headers[name] + ", " + value : value;
                }

                var request = HttpRequest.Create(parts[0].ToUpperInvariant(), parts[1], parts[2], headers);
                if (request == null)
                {
                    throw new BadRequestException("malformed request target");
                }

                string expect;
                if (headers.TryGetValue("Expect", out expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                {
                    byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                    output.Write(cont, 0, cont.Length);
                    output.Flush();
                }

                string transferEncoding;
                string contentLength;
                if (headers.TryGetValue("Transfer-Encoding", out transferEncoding) && transferEncoding.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    request.Body = ReadChunked();
                }
                else if (headers.TryGetValue("Content-Length", out contentLength))
                {
                    int length;
                    if (!int.TryParse(contentLength, NumberStyles.None, CultureInfo.InvariantCulture, out length) || length > MaxBodyLength)
                    {
                        throw new BadRequestException("bad Content-Length");
                    }
                    request.Body = ReadExact(length);
                }
                else
                {
                    request.Body = new byte[0];
                }
                return request;
            }

            byte[] ReadChunked()
            {
                var body = new MemoryStream();
                while (true)
                {
                    string sizeLine = ReadLine();
                    if (sizeLine == null)
                    {
                        throw new BadRequestException("truncated chunked body");
                    }
                    int semicolon = sizeLine.IndexOf(';');
                    if (semicolon >= 0)
                    {
                        sizeLine = sizeLine.Substring(0, semicolon);
                    }
                    int size;
                    if (!int.TryParse(sizeLine.Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out size) || size < 0 || body.Length + size > MaxBodyLength)
                    {
                        throw new BadRequestException("bad chunk size");
                    }
                    if (size == 0)
                    {
                        string trailer;
                        do
                        {
                            trailer = ReadLine();
                        }
                        while (!string.IsNullOrEmpty(trailer));
                        return body.ToArray();
                    }
                    byte[] chunk = ReadExact(size);
                    body.Write(chunk, 0, chunk.Length);
                    ReadLine();
                }
            }

            bool Fill()
            {
                if (start > 0)
                {
                    Buffer.BlockCopy(buffer, start, buffer, 0, end - start);
                    end -= start;
                    start = 0;
                }
                if (end == buffer.Length)
                {
                    return false;
                }
                int read = stream.Read(buffer, end, buffer.Length - end);
                if (read <= 0)
                {
                    return false;
                }
                end += read;
                return true;
            }

            string ReadLine()
            {
                var line = new StringBuilder();
                while (true)
                {
                    for (int i = start; i < end; i++)
                    {
                        if (buffer[i] == (byte)'\n')
                        {
                            line.Append(Encoding.ASCII.GetString(buffer, start, i - start));
                            start = i + 1;
                            if (line.Length > 0 && line[line.Length - 1] == '\r')
                            {
                                line.Length--;
                            }
                            return line.ToString();
                        }
                    }
                    line.Append(Encoding.ASCII.GetString(buffer, start, end - start));
                    start = end;
                    if (line.Length > MaxLineLength)
                    {
                        throw new BadRequestException("line too long");
                    }
                    if (!Fill())
                    {
                        return null;
                    }
                }
            }

            byte[] ReadExact(int count)
            {
                var result = new byte[count];
                int copied = 0;
                while (copied < count)
                {
                    if (start == end && !Fill())
                    {
                        throw new IOException("connection closed inside a body");
                    }
                    int n = Math.Min(count - copied, end - start);
                    Buffer.BlockCopy(buffer, start, result, copied, n);
                    start += n;
                    copied += n;
                }
                return result;
            }
        }
    }
}
