using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace TransApp.Tests
{
    /// <summary>
    /// D32 (an activity started offline, a stop's check-in and pickup done offline, and the last stop done offline
    /// after one done online, its task reopened from the home's on-duty bar, are queued and sent when the connection
    /// returns) and E1 (the employee's lists load page by page as their rows appear), driven through the host stand-in
    /// against the server stand-in.
    /// </summary>
    public class OfflineAndPagingJobTests : JobTest
    {
        private HostProcess LogIn(string user, string password)
        {
            return SignIn(user, password);
        }

        private JsonElement ServersJson(string path) => JsonDocument.Parse(ServersAnswer(path)).RootElement;

        [Fact]
        public void D32_ActivityStartedOfflineReachesTheServerWhenOnline()
        {
            using (var app = LogIn("driver1", "Drive#2026"))
            {
                app.Do("tap AID_Nav_Activity");
                app.Do("tap ACTIVITY");
                app.Do("offline");
                Assert.Contains("In progress", app.Do("tap 10"));
                Assert.Equal(JsonValueKind.Null, ServersJson("activity/getCurrentDriverActivity").GetProperty("Data").ValueKind);
                app.Do("online");
                app.Do("back");
                app.Do("tap AID_Nav_Activity");
                var screen = app.Do("tap ACTIVITY");
                Assert.Matches(@"In progress\n(?:\[\w+\] image: .*\n)?\[AID_Nav_DriverName\] label: BREAK\n", screen);
            }
        }

        [Fact]
        public void D32_CheckInAndPickupDoneOfflineReachTheServerWhenOnline()
        {
            using (var app = LogIn("driver1", "Drive#2026"))
            {
                Steps(app, "locate 41.59 -87.34", "tap AID_Accepted_Card1", "tap AID_TripDetail_StartDuty", "answer Confirm", "offline",
                    "tap AID_OnDuty_Arrive", "tap AID_CheckIn", "tap AID_DockIn_StartPickup");
                Assert.Contains("== StopProcessingSummaryPage ==", app.Do("tap AID_Processing_CompletePickup"));
                string Task(string name) => ServersJson("driver/getStopTaskStatus?stopID=10031").TryGetProperty(name, out var state) ? state.GetString() : null;
                Assert.Null(Task("CheckIn"));
                app.Do("online");
                // The queue is sent in the background.
                for (var wait = 0; wait < 50 && Task("CompletePick") != "Completed"; wait++)
                {
                    Thread.Sleep(200);
                }
                Assert.Equal(new[] { "Completed", "Completed", "Completed" }, new[] { Task("CheckIn"), Task("StartPickup"), Task("CompletePick") });
            }
        }

        [Fact]
        public void D32_StopDoneOfflineAfterAnOnlineStopLeadsToTheEnd()
        {
            using (var app = LogIn("driver1", "Drive#2026"))
            {
                Steps(app, "locate 41.59 -87.34", "tap AID_Accepted_Card1", "tap AID_TripDetail_StartDuty", "answer Confirm", "tap AID_OnDuty_Arrive",
                    "tap AID_CheckIn", "tap AID_DockIn_StartPickup", "tap AID_Processing_CompletePickup", "tap AID_Summary_Checkout", "offline",
                    "tap AID_OnDuty_Arrive", "tap AID_CheckIn", "tap AID_Nav_More", "tap My assignments");
                // D1 offline: the home's on-duty bar opens the task due, as the work done offline left it.
                var screen = app.Do("tap AID_OnDutyAssignmentID");
                Assert.Contains("== StopDockInPage ==", screen);
                Assert.Contains("Assembly Plant 4", screen);
                Steps(app, "tap AID_DockIn_StartDelivery", "tap AID_Processing_CompleteDelivery", "sign 10,10 50,50 90,20", "type AID_SignAuth_txtSignedBy Pat Receiver",
                    "tap AID_SignAuth_Accept", "tap AID_Summary_POD", "tap AID_Processing_POD", "tap AID_Summary_Checkout");
                // Stop 10031, done online, is passed over: the check-out of the last stop leads to the end.
                Assert.Contains("== EndAssignmentPage ==", app.Do("answer OK"));
                Steps(app, "tap AID_EndAssignment_End", "answer OK", "online");
                string Status() => ServersJson("load/getLoadDetails/1003").GetProperty("status").GetString();
                for (var wait = 0; wait < 50 && Status() != "Completed"; wait++)
                {
                    Thread.Sleep(200);
                }
                Assert.Equal("Completed", Status());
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
                // Loaded again from its first page, after a details page and a tab switch, the list still has its trips.
                Steps(app, "tap " + Holder(screen, "Trip 2001"), "back", "tap AID_Landing_Stack_Tendered");
                screen = app.Do("tap AID_Landing_Stack_Accepted");
                Assert.Equal(rows, Regex.Matches(screen, @"label: ((?:Load|Trip) \w+)").Select(m => m.Groups[1].Value));
            }
        }
    }
}
