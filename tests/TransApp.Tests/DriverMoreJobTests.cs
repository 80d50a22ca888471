using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace TransApp.Tests
{
    /// <summary>
    /// The driver's jobs around on-duty work on the team load 1003 (D6 resume after a restart, D19 update ETA,
    /// D20 send location, D21 team drivers swap, D23 dock commitment, D24 attachments, D31 positions sent in the
    /// background), driven as a user does through the host stand-in against the server stand-in.
    /// </summary>
    public class DriverMoreJobTests : JobTest
    {
        /// <summary>The driver signed in on a new device of its own.</summary>
        private HostProcess LogIn(string user, string device)
        {
            var app = new HostProcess(_server.Url, device);
            Steps(app, "type 2 TRANSDEMO", "tap 3", "type txtUsername " + user, "type txtPassword Drive#2026", "tap btnLogin");
            return app;
        }

        /// <summary>driver1 on duty on 1003, on the map of the first stop.</summary>
        private HostProcess OnDuty()
        {
            var app = LogIn("driver1", _device);
            Steps(app, "locate 41.59 -87.34", "tap AID_Accepted_Card1", "tap AID_TripDetail_StartDuty", "answer Confirm");
            return app;
        }

        [Fact]
        public void D6_OnDutyWorkComesBackAfterARestart()
        {
            OnDuty().Dispose();
            using (var app = new HostProcess(_server.Url, _device))
            {
                // The new start has no position fix yet: the map says so first.
                Assert.Contains("Location data not available", app.Screen);
                var screen = app.Do("answer OK");
                Assert.Contains("== OnDutyMapPage ==", screen);
                Assert.Contains("[AID_OnDuty_StopIndex] label: 1/2 Stops", screen);
                Assert.Contains("On duty - Load 1003", screen);
            }
        }

        [Fact]
        public void D19_UpdateTheEtaWithAReason()
        {
            using (var app = OnDuty())
            {
                var screen = Steps(app, "tap AID_Nav_More", "tap Update ETA");
                Assert.Contains("[AID_UpdateETA_StopName] label: Midwest Parts", screen);
                Steps(app, "pick AID_UpdateETA_Date " + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), "pick AID_UpdateETA_Time 15:30", "pick AID_UpdateETA_Reason Weather");
                Assert.Contains("ETA updated", app.Do("tap AID_UpdateETA_Confirm"));
                Assert.Contains("== OnDutyMapPage ==", app.Do("answer OK"));
            }
            // The map shows the new ETA only when it is opened again: the server has it with its reason.
            var stop = ServersAnswer("stop/getStopDetails/10031");
            Assert.Contains("\"EstimatedTimeOfArrival\":\"" + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd") + "T15:30:00\"", stop);
            Assert.Contains("\"EtaReason\":\"WEATHER\"", stop);
        }

        [Fact]
        public void D20_SendTheCurrentLocation()
        {
            using (var app = OnDuty())
            {
                Steps(app, "locate 40.10 -86.50", "tap AID_Nav_More");
                Assert.Contains("== alert: Update location ==", app.Do("tap Send current location"));
                Assert.Contains("== OnDutyMapPage ==", app.Do("answer Yes"));
                // The screens don't show it: the server has the location as a CURL event of the load.
                var tracking = ServersAnswer("load/getTrackingDetails?loadId=1003");
                Assert.Contains("\"status\":\"CURL\"", tracking);
                Assert.Contains("\"latitude\":\"40.1\",\"longitude\":\"-86.5\"", tracking);
                // The map's Update location button sends the position as well.
                Steps(app, "locate 40.20 -86.60", "tap AID_OnDuty_UpdateLocation");
                Assert.Contains("\"latitude\":\"40.2\",\"longitude\":\"-86.6\"", ServersAnswer("load/getTrackingDetails?loadId=1003"));
            }
        }

        [Fact]
        public void D31_PositionsReachTheServerWhileOnDutyUntilTheSwitchIsOff()
        {
            using (var app = LogIn("driver1", _device))
            {
                Steps(app, "tap " + Holder(app.Do("tap AID_HamburgerMenu_Btn"), "Settings"), "toggle AID_Settings_GeoLocation", "back");
                Steps(app, "locate 40.30 -86.70", "tap AID_Accepted_Card1", "tap AID_TripDetail_StartDuty", "answer Confirm");
                Assert.NotNull(_server.NextLine("Position of 1003 from DRV001: 40.3 -86.7", 30000));
                // Positions taken offline are kept, and reach the server once online, each with its own coordinates.
                Steps(app, "offline", "locate 40.00 -86.40");
                Thread.Sleep(2500);
                Steps(app, "locate 39.95 -86.35", "online");
                Assert.NotNull(_server.NextLine("Position of 1003 from DRV001: 40 -86.4", 30000));
                Steps(app, "tap AID_Nav_More", "tap My assignments");
                app.Do("tap " + Holder(app.Do("tap AID_HamburgerMenu_Btn"), "Settings"));
                Assert.Contains("switch: off", app.Do("toggle AID_Settings_GeoLocation"));
                app.Do("locate 40.40 -86.80");
                Assert.Null(_server.NextLine("Position of 1003 from DRV001: 40.4 -86.8", 8000));
            }
        }

        [Fact]
        public void D21_SwapTheActiveTeamDriver()
        {
            using (var app = OnDuty())
            {
                Assert.Matches(@"DRV001\n.*label: Current", app.Do("tap AID_OnDuty_TeamDrivers"));
                Assert.Contains("Are you sure you want to swap with Sam Ortiz?", app.Do("tap AID_TeamDrivers_Swap"));
                Steps(app, "answer Confirm", "answer OK");
                Assert.Matches(@"DRV002\n.*label: Current", app.Do("tap AID_OnDuty_TeamDrivers"));
            }
            using (var app = LogIn("driver2", _device + "-2"))
            {
                var screen = app.Do("answer OK");
                Assert.Contains("== OnDutyMapPage ==", screen);
                Assert.Contains("On duty - Load 1003", screen);
            }
        }

        [Fact]
        public void D23_CreateViewUpdateAndDeleteADockCommitment()
        {
            var day = ServerStandIn.SeedDate("2026-12-20");
            using (var app = OnDuty())
            {
                Steps(app, "tap AID_OnDuty_StopDetails", "tap AID_StopDetail_CreateDock", "pick AID_CreateDock_DatePicker " + day.ToString("yyyy-MM-dd"),
                    "pick AID_CreateDock_TimePicker 14:00");
                var screen = app.Do("tap AID_CreateDock_FindSlots_btn");
                Assert.Contains("== SelectDockCommitmentSlotPage ==", screen);
                Assert.Contains("[AID_SelectDockSlotPage_ExactSlotValue] label: 14:00 - 14:10", screen);
                // The 15:00 slot's row.
                Assert.Contains("[14] label: 15:00 - 15:10", screen);
                screen = Steps(app, "tap 13", "tap AID_SelectDockSlotPage_Confirm");
                Assert.Contains("== DockCommitmentConfirmationPage ==", screen);
                Assert.Contains("label: 15:00 - 15:10", screen);
                Assert.Contains("label: Gary dock 1", screen);
                // Done goes back to the stop, which shows the commitment; it is viewed and moved to 16:00.
                screen = app.Do("tap " + IdOf(screen, "button: DONE"));
                Assert.Contains("[AID_StopDetail_Dock] label: GYY-D1\n[3] label: " + day.ToString("M/d/yyyy", CultureInfo.InvariantCulture) + " 3:00", screen);
                screen = app.Do("tap AID_StopDetail_ViewDock");
                Assert.Contains("label: 15:00 - 15:10", screen);
                Steps(app, "tap " + IdOf(screen, "button: EDIT"), "pick AID_CreateDock_TimePicker 16:00", "tap AID_CreateDock_FindSlots_btn");
                screen = app.Do("tap " + IdOf(app.Do("tap AID_SelectDockSlotPage_Update"), "button: DONE"));
                Assert.Contains("[3] label: " + day.ToString("M/d/yyyy", CultureInfo.InvariantCulture) + " 4:00", screen);
                Assert.Contains("\"StartDate\":\"" + day.ToString("yyyy-MM-dd") + "T16:00:00\"", ServersAnswer("dockCommitment/getDockCommitmentDetails?stopID=10031"));
                screen = Steps(app, "tap AID_StopDetail_ViewDock", "tap AID_Nav_Delete", "answer CONFIRM");
                Assert.Contains("[AID_StopDetail_CreateDock] button:", screen);
                Assert.Contains("\"DockCommitmentDetails\":null", ServersAnswer("stop/getStopDetails/10031"));
                // The More menu still follows the stop shown, after Done made stop pages of its own.
                Steps(app, "tap AID_StopDetail_Next");
                Assert.Contains("[Skip delivery] label: Skip delivery", app.Do("tap AID_Nav_More"));
            }
        }

        [Fact]
        public void D24_AddListAndDeleteAStopPhoto()
        {
            var photo = _device + ".jpg";
            File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3 });
            using (var app = OnDuty())
            {
                Steps(app, "tap AID_Nav_More", "tap Add attachment", "photo " + photo, "tap AID_Attach_Camera", "tap AID_Attachments_Upload");
                var screen = Steps(app, "tap AID_Nav_More", "tap Attachments");
                Assert.Contains("== StopAttachmentsPage ==", screen);
                Assert.Contains("[AID_AttachHeading] label: Attachments: 1", screen);
                Assert.Matches(@"\[AID_Attachments_DocName\] label: IMG_\d+_\d+\.jpg", screen);
                screen = Steps(app, "tap AID_Attachments_Select", "tap AID_PODIcon", "tap AID_AttachNav_Delete");
                Assert.Contains("[AID_AttachHeading] label: Attachments: 0", screen);
            }
            File.Delete(photo);
        }
    }
}
