using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace TransApp.Tests
{
    /// <summary>
    /// The server stand-in (built beside this project's output), started on a free 127.0.0.1 port.
    /// </summary>
    public sealed class ServerStandIn : IDisposable
    {
        private readonly Process _process;
        private Task<string> _reading;

        public ServerStandIn()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _process = Process.Start(new ProcessStartInfo("dotnet", $"\"{Built("TransApp.Server")}\" --port {port}") { UseShellExecute = false, RedirectStandardOutput = true });
            Url = $"http://127.0.0.1:{port}/";
            for (var tries = 0; tries < 100; tries++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    System.Threading.Thread.Sleep(200);
                }
            }
        }

        public string Url { get; }

        /// <summary>
        /// The next line the server prints that starts with <paramref name="start"/> (like a delivery code it sends);
        /// null when none comes within <paramref name="waitMs"/>.
        /// </summary>
        public string NextLine(string start, int waitMs = Timeout.Infinite)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                _reading = _reading ?? _process.StandardOutput.ReadLineAsync();
                if (!_reading.Wait(waitMs == Timeout.Infinite ? Timeout.Infinite : Math.Max(0, waitMs - (int)watch.ElapsedMilliseconds)))
                {
                    return null;
                }
                var line = _reading.Result;
                _reading = null;
                if (line == null || line.StartsWith(start))
                {
                    return line;
                }
            }
        }

        /// <summary>The stand-in program's dll as the solution built it, beside this project's output.</summary>
        public static string Built(string project)
        {
            var output = new DirectoryInfo(AppContext.BaseDirectory);
            var repo = output;
            while (!File.Exists(Path.Combine(repo.FullName, "TransApp.sln")))
            {
                repo = repo.Parent;
            }
            return Path.Combine(repo.FullName, "stubs", project, "bin", output.Parent.Name, output.Name, project + ".dll");
        }

        /// <summary>A date of seed.json as the server stand-in moves it: by the whole days from the seed's own day to today.</summary>
        public static DateTime SeedDate(string date)
        {
            var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(Built("TransApp.Server")), "seed.json")));
            var days = (DateTime.Today - DateTime.Parse((string)seed["SeedDay"], CultureInfo.InvariantCulture)).Days;
            return DateTime.Parse(date, CultureInfo.InvariantCulture).AddDays(days);
        }

        public void Dispose()
        {
            _process.Kill();
            _process.WaitForExit();
            _process.Dispose();
        }
    }
}
