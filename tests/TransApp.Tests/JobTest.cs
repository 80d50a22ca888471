using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace TransApp.Tests
{
    /// <summary>
    /// A job test: its own server stand-in and device folder; the program runs on the host stand-in in a child process.
    /// </summary>
    public abstract class JobTest : IDisposable
    {
        protected readonly ServerStandIn _server = new ServerStandIn();
        protected readonly string _device = Path.Combine(Path.GetTempPath(), "transapp-" + Guid.NewGuid().ToString("N"));

        public void Dispose() => _server.Dispose();

        /// <summary>Registers the device with the plain customer key and signs the user in; Screen shows what follows.</summary>
        protected HostProcess SignIn(string user, string password)
        {
            var app = new HostProcess(_server.Url, _device);
            Steps(app, "type 2 TRANSDEMO", "tap 3", "type txtUsername " + user, "type txtPassword " + password, "tap btnLogin");
            return app;
        }

        /// <summary>A photo file for the host's camera, in the device folder.</summary>
        protected string Photo()
        {
            Directory.CreateDirectory(_device);
            var file = Path.Combine(_device, "proof.jpg");
            File.WriteAllBytes(file, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            return file;
        }

        /// <summary>What the server answers driver1 at the path, asked with a sign-in of its own.</summary>
        protected string ServersAnswer(string path)
        {
            using (var http = new HttpClient { BaseAddress = new Uri(_server.Url + "api/") })
            {
                var login = http.PostAsJsonAsync("oauth/login", new { username = "driver1", password = "Drive#2026" }).Result;
                var token = login.Content.ReadFromJsonAsync<JsonElement>().Result.GetProperty("AccessToken").GetString();
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                return http.GetStringAsync(path).Result;
            }
        }

        /// <summary>The id of the row or tappable card that shows the text.</summary>
        protected static string Holder(string screen, string text)
        {
            var before = screen.Substring(0, screen.IndexOf("label: " + text + "\n", StringComparison.Ordinal));
            var holders = Regex.Matches(before, @"\[([^\]]+)\] (?:row|tappable)\n");
            return holders[holders.Count - 1].Groups[1].Value;
        }

        /// <summary>The id of the element on the screen whose line ends with the text.</summary>
        protected static string IdOf(string screen, string text)
        {
            var match = Regex.Match(screen, @"\[(\w+)\] [^\n]*" + Regex.Escape(text) + "$", RegexOptions.Multiline);
            Assert.True(match.Success, "No \"" + text + "\" on the screen:\n" + screen);
            return match.Groups[1].Value;
        }

        /// <summary>Picks the year, then the month (by its index) of the date in a page's year and month pickers.</summary>
        protected static string PickMonth(HostProcess app, string monthPicker, string yearPicker, DateTime month) =>
            Steps(app, "pick " + yearPicker + " " + month.Year, "pick " + monthPicker + " " + (month.Month - 1));

        protected static string Steps(HostProcess app, params string[] commands)
        {
            foreach (var command in commands)
            {
                app.Do(command);
            }
            return app.Screen;
        }
    }
}
