using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace TransApp.Tests
{
    /// <summary>
    /// D32 (an activity started offline is queued and sent when the connection returns) and E1 (the
    /// employee's lists load page by page as their rows appear), driven through the host stand-in
    /// against the server stand-in.
    /// </summary>
    public class OfflineAndPagingJobTests : JobTest
    {
        private HostProcess LogIn(string user, string password)
        {
            return SignIn(user, password);
        }

        /// <summary>The driver's current activity as the server has it, asked with the driver's own sign-in.</summary>
        private JsonElement ServersCurrentActivity()
        {
            using (var http = new HttpClient { BaseAddress = new Uri(_server.Url + "api/") })
            {
                var login = http.PostAsJsonAsync("oauth/login", new { username = "driver1", password = "Drive#2026" }).Result;
                var token = login.Content.ReadFromJsonAsync<JsonElement>().Result.GetProperty("AccessToken").GetString();
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                return http.GetFromJsonAsync<JsonElement>("activity/getCurrentDriverActivity").Result.GetProperty("Data");
            }
        }

        [Fact]
        public void D32_ActivityStartedOfflineReachesTheServerWhenOnline()
        {
            using (var app = LogIn("driver1", "Drive#2026"))
            {
                app.Do("tap AID_Nav_Activity");
                app.Do("tap ACTIVITY");
                app.Do("offline");
                Assert.Contains("In progress", app.Do("tap 10"));
                Assert.Equal(JsonValueKind.Null, ServersCurrentActivity().ValueKind);
                app.Do("online");
                app.Do("back");
                app.Do("tap AID_Nav_Activity");
                var screen = app.Do("tap ACTIVITY");
                Assert.Matches(@"In progress\n\[AID_Nav_DriverName\] label: BREAK\n", screen);
            }
        }

        [Fact]
        public void E1_PlannedListLoadsTheFollowingPages()
        {
            using (var app = LogIn("employee1", "Staff#2026"))
            {
                var screen = app.Do("tap AID_Landing_Stack_Accepted");
                var rows = Regex.Matches(screen, @"label: ((?:Load|Trip) \w+)").Select(m => m.Groups[1].Value);
                Assert.Equal(new[] { "Load 1001", "Load 1002", "Trip 2001", "Load 1006", "Trip 2002" }, rows);
            }
        }
    }
}
