/*
 * Signs employee1 in for most tests and walks the employee screens: execution rows, trip and load
 * details, proof processing, accepting and declining planned loads, the monthly schedule and
 * search. C8 also reads the analytics log written to the device folder. Most rows are opened by
 * finding their id with Holder or IdOf on the current screen text and tapping that id. K13 builds
 * its own HostProcess, because the spot-approval account signs in with a different entry in field
 * 2. Each test owns its process and disposes it at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace TransApp.Tests
{
    /// <summary>
    /// The employee's jobs (E1 execution tab, K2 monthly schedule, K3 details, K4 accept, K5 decline, K9 proof processing,
    /// K13 spot approvals, K15 search) and C8 (screen analytics) driven as employee1 (K13: an employee of the spot-approval
    /// customer), through the host stand-in against the server stand-in.
    /// </summary>
    public class EmployeeJobTests : JobTest
    {
        /// <summary>
        /// Asserting the employee landing page makes a failed sign-in fail here rather than in
        /// later steps.
        /// </summary>
        private HostProcess LogIn()
        {
            var app = SignIn("employee1", "Staff#2026");
            Assert.Contains("== EmployeeLandingPage ==", app.Screen);
            return app;
        }

        [Fact]
        public void E1_ExecutionRowOpensItsLoad()
        {
            using (var app = LogIn())
            {
                Assert.Contains("label: Load 1005", app.Screen);
                // The row's id is looked up by its text Load 1003 on the landing screen.
                var screen = app.Do("tap " + Holder(app.Screen, "Load 1003"));
                Assert.Contains("== EmployeeLoadDetailsPage ==", screen);
                Assert.Contains("[AID_PageTitle] label: Load details", screen);
                Assert.Contains("[AID_LoadDetail_Tractor] label: TR-501", screen);
                Assert.Contains("label: Midwest Parts", screen);
            }
        }

        [Fact]
        public void C8_ScreensAndSessionGoToTheAnalyticsLog()
        {
            using (var app = LogIn())
            {
                app.Do("tap " + Holder(app.Screen, "Load 1005"));
                // Each log line is split on tabs and its second and third fields are joined with a
                // space. The first field is left out of the comparison.
                var lines = File.ReadAllLines(Path.Combine(_device, "files", "analytics.log")).Select(l => l.Split('\t')[1] + " " + l.Split('\t')[2]);
                // Equal on the sequence checks order and count: the login screen, the session
                // entry, the landing page, and then the load details just opened.
                Assert.Equal(new[] { "screen LoginPage", "session 1.0.0", "screen EmployeeLandingPage", "screen EmployeeLoadDetailsPage" }, lines);
            }
        }

        [Fact]
        public void K3_PlannedTripDetailsListItsStops()
        {
            using (var app = LogIn())
            {
                // Trip 2001 is found on the accepted stack, so that tab is opened before the
                // screen is searched for it.
                var screen = app.Do("tap AID_Landing_Stack_Accepted");
                screen = app.Do("tap " + Holder(screen, "Trip 2001"));
                Assert.Contains("== EmployeeTripDetailsPage ==", screen);
                Assert.Contains("[AID_PageTitle] label: Trip details", screen);
                Assert.Contains("[AID_LoadDetail_LoadId] label: 2001", screen);
                Assert.Contains("[AID_StopName2] label: Corner Stores Peoria", screen);
                // The trip's load with its Order value.
                Assert.Contains("[TotalFreightCharges] label: 1320.00", app.Do("tap " + IdOf(screen, "button: Order value")));
                // back returns to the trip details, so the stop row's id taken from that earlier
                // screen can still be tapped.
                app.Do("back");

                app.Do("tap " + Holder(screen, "Corner Stores Peoria"));
                screen = app.Do("tap AID_StopDetail_ConfirmDelivery");
                Assert.Contains("== EmployeeConfirmDeliveryPage ==", screen);
                app.Do("tap " + IdOf(screen, "label: View details"));
                // The confirm-delivery details page offers Attachments in its More menu.
                Assert.Contains("[Attachments] label: Attachments", app.Do("tap AID_Nav_More"));
            }
        }

        [Fact]
        public void K9_ProofProcessingWithAPhotoAndAQrAttach()
        {
            using (var app = LogIn())
            {
                var screen = app.Do("tap " + Holder(app.Do("tap AID_Landing_Stack_Accepted"), "Trip 2001"));
                app.Do("tap " + Holder(screen, "Corner Stores Peoria"));
                // The photo is written into the device folder, which is created first if it is
                // missing.
                Directory.CreateDirectory(_device);
                var photo = Path.Combine(_device, "proof.jpg");
                File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
                Steps(app, "tap AID_StopDetail_ProofProcessing", "tap AID_Attach_Button", "photo " + photo);
                // Taking the photo from this form turns its POD switch on, and this is checked
                // before the upload.
                Assert.Contains("[AID_Attachments_POD] switch: on", app.Do("tap AID_Attach_Camera"));
                // The QR path scans SH-5006 and attaches a second photo before Complete.
                Steps(app, "tap AID_Attachments_Upload", "tap AID_Nav_QRScan", "scan SH-5006", "tap AID_QRPod_Attach", "photo " + photo);
                Steps(app, "tap AID_Attach_Camera", "tap AID_Attachments_Upload", "tap AID_QRPod_Complete");
                screen = app.Do("tap AID_Complete_Button");
                Assert.Contains("== EmployeeStopDetailsPage ==", screen);
                // After Complete, the stop details show position 2 of 3 stops.
                Assert.Contains("label: 2 / 3 Stops", screen);
            }
        }

        [Fact]
        public void K4_AcceptPlannedLoadShowsItAccepted()
        {
            using (var app = LogIn())
            {
                var screen = app.Do("tap AID_Landing_Stack_Accepted");
                app.Do("tap " + Holder(screen, "Load 1002"));
                // The accept button and the status label both carry the load number 1002 in their
                // ids.
                app.Do("tap AID_Load1002_Accept");
                screen = app.Do("tap AID_TenderAccept_Submit");
                Assert.Contains("== EmployeeLoadDetailsPage ==", screen);
                Assert.Contains("[AID_Load1002_Status] label: Tender accepted", screen);
                Assert.DoesNotContain("AID_Load1002_Accept", screen);
            }
        }

        [Fact]
        public void K5_DeclinePlannedLoadWithReason()
        {
            using (var app = LogIn())
            {
                var screen = app.Do("tap AID_Landing_Stack_Accepted");
                app.Do("tap " + Holder(screen, "Load 1006"));
                // Decline opens its own page. The first reason is picked, a comment typed, and
                // that page's Accept submits the rejection.
                Assert.Contains("== EmployeeDeclineTenderPage ==", app.Do("tap AID_Load1006_Decline"));
                app.Do("tap AID_Description_1");
                app.Do("type AID_Comments No trucks");
                screen = app.Do("tap AID_DeclineTender_Accept");
                Assert.Contains("== EmployeeLoadDetailsPage ==", screen);
                Assert.Contains("[AID_Load1006_Status] label: Tender rejected", screen);
            }
        }

        [Fact]
        public void K2_MonthlyScheduleByMonth()
        {
            using (var app = LogIn())
            {
                var screen = app.Do("tap " + Holder(app.Do("tap AID_HamburgerMenu_Btn"), "Monthly schedule"));
                Assert.Contains("== EmployeeMonthlyTendersPage ==", screen);
                Assert.Contains("[AID_PageTitle] label: Monthly schedule", screen);
                // load1005 holds the seed date for load 1005. The month before it must list no
                // tender offers.
                var load1005 = ServerStandIn.SeedDate("2026-12-02");
                Assert.Contains("No monthly tender offers", PickMonth(app, "AID_MonthPicker", "AID_YearPicker", load1005.AddMonths(-1)));
                screen = PickMonth(app, "AID_MonthPicker", "AID_YearPicker", load1005);
                screen = app.Do("tap " + Holder(screen, "Load 1005"));
                Assert.Contains("== EmployeeLoadDetailsPage ==", screen);
                Assert.Contains("label: Home Outlet", screen);
                app.Do("back");
                // A later seed date selects Trip 2002's month, whose details show it as Tendered.
                screen = PickMonth(app, "AID_MonthPicker", "AID_YearPicker", ServerStandIn.SeedDate("2026-12-20"));
                Assert.Contains("[AID_Trip2002_Status] label: Tendered", app.Do("tap " + Holder(screen, "Trip 2002")));
            }
        }

        [Fact]
        public void K13_SpotApprovalsForTheSpotApprovalCustomer()
        {
            using (var app = new HostProcess(_server.Url, _device))
            {
                // The spot-approval account signs in with its own entry in field 2 instead of the
                // one used by LogIn.
                Steps(app, "type 2 TMV2020-1_APAC-MOBILE", "tap 3", "type txtUsername apacstaff1", "type txtPassword Staff#2026", "tap btnLogin");
                var screen = app.Do("tap " + Holder(app.Do("tap AID_HamburgerMenu_Btn"), "Spot approvals"));
                Assert.Contains("== EmployeeSpotApprovalPage ==", screen);
                // No element may still be busy, and the web view must point at the local server's
                // spot-approval page on whatever port it uses.
                Assert.DoesNotContain("] busy", screen);
                Assert.Matches(@"\[AID_SpotApproval_WebView\] web: http://127\.0\.0\.1:\d+/pages/spot-approval\n", screen);
            }
        }

        [Fact]
        public void K15_SearchByLoadTripAndShipmentAndOpenAResult()
        {
            using (var app = LogIn())
            {
                Steps(app, "tap AID_Nav_Search", "type AID_Search_Text 10");
                // A two-character text is refused with the minimum-length alert, as in the driver
                // search.
                Assert.Contains("Please provide minimum 3", app.Do("tap AID_Search_Go"));
                Steps(app, "answer OK", "type AID_Search_Text 1003");
                // Results here use the Offered row ids, and row 1 holds the match.
                Assert.Contains("[AID_Offered1] label: Load 1003", app.Do("tap AID_Search_Go"));
                Steps(app, "tap AID_Search_SearchBy", "tap AID_Search_ByTrip", "type AID_Search_Text 2002");
                Assert.Contains("[AID_Offered1] label: Trip 2002", app.Do("tap AID_Search_Go"));
                Steps(app, "tap AID_Search_SearchBy", "tap AID_Search_ByShipment", "type AID_Search_Text 5006");
                // The shipment search for 5006 lists Trip 2001. Its row is found by that label and
                // opens the trip details.
                var screen = app.Do("tap " + Holder(app.Do("tap AID_Search_Go"), "Trip 2001"));
                Assert.Contains("== EmployeeTripDetailsPage ==", screen);
                Assert.Contains("[AID_LoadDetail_LoadId] label: 2001", screen);
            }
        }
    }
}
