// Stand-in for the online services: a small HTTP/1.1 server on 127.0.0.1 that answers the PlayFab
// client calls (/Client/...), the Photon room list (/photon/...) and, as an HTTP proxy, any page
// with a plain 200.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace StandIn
{
    public class Server : IDisposable
    {
        readonly TcpListener listener;
        readonly PlayFabService playFab;
        readonly PhotonService photon = new PhotonService();
        readonly CancellationTokenSource stop = new CancellationTokenSource();
        public int Port { get; }
        public string Url => "http://127.0.0.1:" + Port;

        /// <summary>Listens on 127.0.0.1 (port 0 picks a free one); state is kept in dataFolder.</summary>
        public Server(int port, string dataFolder)
        {
            playFab = new PlayFabService(dataFolder);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(Accept);
        }

        async Task Accept()
        {
            while (!stop.IsCancellationRequested)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(stop.Token); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(client));
            }
        }

        void Handle(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    string head = ReadHead(stream);
                    string[] lines = head.Split("\r\n");
                    string[] request = lines[0].Split(' ');
                    int length = 0;
                    foreach (string line in lines)
                        if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
                    string auth = null;
                    foreach (string line in lines)
                        if (line.StartsWith("X-Authorization:", StringComparison.OrdinalIgnoreCase)) auth = line.Substring(16).Trim();
                    byte[] body = new byte[length];
                    for (int read = 0; read < length;) read += stream.Read(body, read, length - read);
                    string path = request[1];
                    int status = 200;
                    string answer;
                    // A request line with an absolute URL, as a client sends it through a proxy,
                    // gets this fixed page whatever its target, and nothing is fetched from the
                    // named host.
                    if (!path.StartsWith("/"))
                        answer = "<html><body>ok</body></html>";
                    else if (path.StartsWith("/Client/"))
                        answer = playFab.Call(path.Substring(8), auth, Parse(body), out status);
                    else if (path.StartsWith("/photon/"))
                        answer = photon.Call(path.Substring(8), Parse(body), out status);
                    else
                    {
                        status = 404;
                        answer = "{\"error\":\"NotFound\"}";
                    }
                    byte[] bytes = Encoding.UTF8.GetBytes(answer);
                    // Every reply is labelled JSON, the proxy page too, and carries Connection:
                    // close, so each connection serves one request with no keep-alive.
                    string reply = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Error") + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n";
                    stream.Write(Encoding.ASCII.GetBytes(reply));
                    stream.Write(bytes);
                }
                catch (Exception e) when (e is IOException || e is FormatException || e is IndexOutOfRangeException) { }
            }
        }

        static JsonObject Parse(byte[] body)
        {
            try { return JsonNode.Parse(Encoding.UTF8.GetString(body)) as JsonObject ?? new JsonObject(); }
            catch (Exception) { return new JsonObject(); }
        }

        static string ReadHead(Stream stream)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0) throw new IOException("closed");
                head.Append((char)b);
            }
            return head.ToString().TrimEnd();
        }

        public void Dispose()
        {
            stop.Cancel();
            listener.Stop();
        }

        static void Main()
        {
            int port = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "5080");
            using var server = new Server(port, Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? Path.Combine("data", "server"));
            Console.WriteLine("Stand-in server on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
