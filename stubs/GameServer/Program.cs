// Stand-in for the Armor Blitz game server (absent), written for this project: hosts GameServerService with Mono's
// ServiceHost (BasicHttpBinding, SOAP 1.1, no security) on 127.0.0.1 at the path the game's URLs name, and, as the
// image host (CDN) the game reads the announcements' images from, the files of cdn/ beside the exe at its root.
// Usage: mono GameServer.exe [port|0|free] [--state FILE] [--data FILE]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;

namespace GameServer
{
    public class GameServerHost
    {
        public const string ServicePath = "/ArmorBlitzServerService/File%20Backup%20Service";

        public GameServerService Service { get; private set; }
        public string BaseURL { get; private set; }
        ServiceHost host;
        HttpListener files;

        // dataFile defaults to serverdata.json beside the exe; stateFile (optional) keeps what the server stores.
        public GameServerHost(string dataFile = null, string stateFile = null)
        {
            Service = new GameServerService(dataFile ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "serverdata.json"), stateFile);
        }

        // Port 0 picks a free loopback port. Returns the base URL to give the game as ARMORBLITZ_SERVER_URL.
        public string Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseURL = "http://127.0.0.1:" + port;
            var binding = new BasicHttpBinding { HostNameComparisonMode = HostNameComparisonMode.Exact, MaxReceivedMessageSize = 64 << 20 };
            binding.ReaderQuotas.MaxStringContentLength = 64 << 20;
            host = new ServiceHost(Service);
            host.AddServiceEndpoint(typeof(IArmorBlitzServerServices), binding, new Uri(BaseURL + ServicePath));
            host.Open();
            files = new HttpListener();
            files.Prefixes.Add(BaseURL + "/");
            files.Start();
            new Thread(serve_files) { IsBackground = true }.Start(files);
            return BaseURL;
        }

        // A GET of /<name> answers the file cdn/<name>, or 404
        static void serve_files(object listener)
        {
            var files = (HttpListener)listener;
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cdn");
            while (files.IsListening)
            {
                HttpListenerContext c;
                try { c = files.GetContext(); }
                catch (Exception) { return; }
                string file = Path.Combine(folder, Path.GetFileName(Uri.UnescapeDataString(c.Request.Url.AbsolutePath)));
                if (File.Exists(file))
                {
                    byte[] data = File.ReadAllBytes(file);
                    c.Response.ContentType = "image/png";
                    c.Response.OutputStream.Write(data, 0, data.Length);
                }
                else
                    c.Response.StatusCode = 404;
                c.Response.Close();
            }
        }

        public void Stop()
        {
            if (host != null)
                host.Close();
            host = null;
            if (files != null)
                files.Close();
            files = null;
        }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            int port = 8080;
            string stateFile = null, dataFile = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--state" && i + 1 < args.Length) stateFile = args[++i];
                else if (args[i] == "--data" && i + 1 < args.Length) dataFile = args[++i];
                else if (args[i] == "free") port = 0;
                else if (!int.TryParse(args[i], out port))
                {
                    Console.Error.WriteLine("Usage: GameServer.exe [port|0|free] [--state FILE] [--data FILE]");
                    return 2;
                }
            }

            var server = new GameServerHost(dataFile, stateFile);
            Console.WriteLine("GameServer listening on " + server.Start(port));
            if (Console.ReadLine() == null)
                Thread.Sleep(Timeout.Infinite);
            server.Stop();
            return 0;
        }
    }
}
