// Stand-in for the game's server (games.example): a tiny HTTP server on 127.0.0.1 that also takes
// proxy requests (absolute-form targets), so the game reaches it through http_proxy.
// Serves */version.dat (Version), POST *crosspromotion* (CrossPromotion), GET *.png (a blank PNG),
// POST *gameDesign.php (stores the form's data field in Uploads, answers "ok"); anything else 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GameServer {
    public class Server {
        TcpListener listener;
        public int Port { get; private set; }
        public string Version { get; set; } = "1.0.0";
        public string CrossPromotion { get; set; } = "http://games.example/store/other-game|http://games.example/crosspromotion/ad.png";
        public List<string> Uploads { get; } = new List<string>();

        public void Start(int port) {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(Accept);
        }

        public void Stop() {
            listener.Stop();
        }

        async Task Accept() {
            while (true) {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(client));
            }
        }

        void Serve(TcpClient client) {
            using (client) {
                try {
                    NetworkStream stream = client.GetStream();
                    string[] request = ReadLine(stream).Split(' ');
                    int length = 0;
                    bool expectContinue = false;
                    for (string line; (line = ReadLine(stream)) != "";) {
                        int colon = line.IndexOf(':');
                        string name = colon < 0 ? line : line.Substring(0, colon).Trim().ToLowerInvariant();
                        string value = colon < 0 ? "" : line.Substring(colon + 1).Trim();
                        // Only a Content-Length body is read. A chunked request gets an empty body
                        // here, where a full HTTP server would decode it.
                        if (name == "content-length") length = int.Parse(value);
                        if (name == "expect" && value.ToLowerInvariant() == "100-continue") expectContinue = true;
                    }
                    if (expectContinue) Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                    byte[] body = new byte[length];
                    for (int read = 0; read < length;) {
                        int n = stream.Read(body, read, length - read);
                        if (n == 0) break;
                        read += n;
                    }
                    string target = request.Length > 1 ? request[1] : "/";
                    string path = target.StartsWith("http://") || target.StartsWith("https://") ? new Uri(target).AbsolutePath : target.Split('?')[0];
                    Answer(stream, request[0], path, Encoding.UTF8.GetString(body));
                }
                catch (Exception) { }
            }
        }

        void Answer(Stream stream, string method, string path, string body) {
            if (path.EndsWith("/version.dat")) Respond(stream, "200 OK", "text/plain", Encoding.UTF8.GetBytes(Version));
            else if (method == "POST" && path.Contains("crosspromotion")) Respond(stream, "200 OK", "text/plain", Encoding.UTF8.GetBytes(CrossPromotion));
            else if (method == "GET" && path.EndsWith(".png")) Respond(stream, "200 OK", "image/png", BlankPng(4, 4));
            else if (method == "POST" && path.EndsWith("gameDesign.php")) {
                foreach (string pair in body.Split('&')) {
                    string[] kv = pair.Split('=', 2);
                    if (WebUtility.UrlDecode(kv[0]) == "data") lock (Uploads) Uploads.Add(kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "");
                }
                Respond(stream, "200 OK", "text/plain", Encoding.UTF8.GetBytes("ok"));
            }
            else Respond(stream, "404 Not Found", "text/plain", Encoding.UTF8.GetBytes("not found"));
        }

        static void Respond(Stream stream, string status, string type, byte[] content) {
            // HTTP/1.1 keeps connections open by default, but this stub answers one request per
            // connection and then closes it.
            Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n"));
            Write(stream, content);
        }

        static void Write(Stream stream, byte[] bytes) {
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        static string ReadLine(Stream stream) {
            var line = new StringBuilder();
            for (int b; (b = stream.ReadByte()) != '\n';) {
                if (b < 0) throw new EndOfStreamException();
                if (b != '\r') line.Append((char)b);
            }
            return line.ToString();
        }

        // A width x height PNG, 8-bit RGBA, every pixel transparent white.
        static byte[] BlankPng(int width, int height) {
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++) {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++) raw.Write(new byte[] { 255, 255, 255, 0 }, 0, 4);
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var header = new MemoryStream();
            header.Write(BigEndian(width)); header.Write(BigEndian(height));
            header.Write(new byte[] { 8, 6, 0, 0, 0 });
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data) {
            byte[] typeAndData = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typeAndData, 0);
            data.CopyTo(typeAndData, 4);
            png.Write(BigEndian(data.Length));
            png.Write(typeAndData);
            png.Write(BigEndian((int)Crc32(typeAndData)));
        }

        static byte[] BigEndian(int v) {
            return new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        }

        static uint Crc32(byte[] bytes) {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes) {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }
    }
}
