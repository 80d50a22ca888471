/*
 * Drives carrier journeys end to end: each test signs in through LogIn, sends text commands to a
 * HostProcess with Do, and asserts on the screen text that Do returns. In that text, "== Name =="
 * heads a page, alerts and toasts have their own lines, and controls appear as "[id] kind: value".
 * The tests depend on the server's seed data, such as three tendered items and fixed load, trip
 * and shipment numbers. Later steps in a test depend on the effects of earlier ones, so steps
 * cannot be reordered. K11 also calls the server's REST API directly, as a driver, before opening
 * the app.
 */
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
    /// The carrier's jobs (K1 home, K2 monthly tenders, K3 details, K4 accept, K5 decline, K8 confirm
    /// pickup/delivery, K11 tracking, K12 freight charges) driven as carrier1, through the host stand-in against the
    /// server stand-in.
    /// </summary>
    public class CarrierJobTests : JobTest
    {
        /// <summary>
        /// Signs in through the base class's SignIn and checks that the carrier landing page came
        /// up, not another persona's. Every test in this class therefore starts on the carrier
        /// home.
        /// </summary>
        private HostProcess LogIn()
        {
            var app = SignIn("carrier1", "Carry#2026");
            Assert.Contains("== CarrierLandingPage ==", app.Screen);
            return app;
        }

        [Fact]
        public void K1_BulkAcceptAndDeclineFromTheHome()
        {
            using (var app = LogIn())
            {
                // Select mode has to be entered before items can be toggled. After one toggle the
                // label reads "1 of 3 selected".
                app.Do("tap AID_Landing_Select");
                Assert.Contains("label: 1 of 3 selected", app.Do("toggle 3"));
                Assert.Contains("== alert: Accept tender ==", app.Do("tap AID_Landing_Accept"));
                // Confirming the alert accepts the selected tender. The tendered count falls from
                // 3 to 2, and Load 1002 leaves the tendered list.
                var screen = app.Do("answer CONFIRM");
                Assert.Contains("label: 2 Tendered", screen);
                Assert.DoesNotContain("Load 1002", screen);

                // A second selection on the now shorter list; the item that disappears after the
                // decline below is Load 1006.
                app.Do("tap AID_Landing_Select");
                app.Do("toggle 3");
                Assert.Contains("== alert: Decline tender ==", app.Do("tap AID_Landing_Decline"));
                screen = app.Do("answer CONFIRM");
                Assert.Contains("label: 1 Tendered", screen);
                Assert.DoesNotContain("Load 1006", screen);

                // The accepted stack gains the accepted load, while the declined load appears in
                // neither list.
                screen = app.Do("tap AID_Landing_Stack_Accepted");
                Assert.Contains("Load 1002", screen);
                Assert.DoesNotContain("Load 1006", screen);
            }
        }

        [Fact]
        public void K2_MonthlyTendersByMonth()
        {
            using (var app = LogIn())
            {
                // load1005 holds the DateTime that SeedDate returns. The month before it is
                // expected to have no monthly tender offers.
                var load1005 = ServerStandIn.SeedDate("2026-12-02");
                var screen = app.Do("tap AID_HamburgerMenu_Btn");
                // The menu item is found by its text on the menu screen; the result of Holder is
                // tapped.
                screen = app.Do("tap " + Holder(screen, "Monthly tender offers"));
                Assert.Contains("== CarrierMonthlyTendersPage ==", screen);
                Assert.Contains("No monthly tender offers", PickMonth(app, "AID_MonthPicker", "AID_YearPicker", load1005.AddMonths(-1)));
                screen = PickMonth(app, "AID_MonthPicker", "AID_YearPicker", ServerStandIn.SeedDate("2026-12-20"));
                Assert.Contains("[AID_Landing_Delivered] label: Tenders", screen);
                Assert.Contains("label: Trip 2002", screen);
                // The month of load1005 is picked again so that Load 1005 is listed and can be
                // opened.
                screen = PickMonth(app, "AID_MonthPicker", "AID_YearPicker", load1005);
                screen = app.Do("tap " + Holder(screen, "Load 1005"));
                Assert.Contains("== CarrierLoadDetailsPage ==", screen);
                Assert.Contains("label: Elgin, IL, US", screen);
            }
        }

        [Fact]
        public void K3_LoadAndTripDetails()
        {
            using (var app = LogIn())
            {
                // Load 1002 is found on the landing page through app.Screen, without issuing any
                // extra command first.
                var screen = app.Do("tap " + Holder(app.Screen, "Load 1002"));
                Assert.Contains("== CarrierLoadDetailsPage ==", screen);
                Assert.Contains("[AID_PageTitle] label: Load details", screen);
                Assert.Contains("[AID_LoadDetail_LoadId] label: 1002", screen);
                Assert.Contains("[AID_LoadDetail_Trailer] label: TRL-9002", screen);
                Assert.Contains("label: Fresh Market Rockford", screen);
                // Going back returns to the landing page, where the trip is then looked up.
                app.Do("back");
                screen = app.Do("tap " + Holder(app.Screen, "Trip 2002"));
                Assert.Contains("== CarrierTripDetailsPage ==", screen);
                Assert.Contains("[AID_PageTitle] label: Trip details", screen);
                // Trip details reuse the AID_LoadDetail_LoadId id for the trip number, while
                // per-item ids embed it (AID_Trip2002_Status, AID_Trip2002_Accept).
                Assert.Contains("[AID_LoadDetail_LoadId] label: 2002", screen);
                Assert.Contains("[AID_Trip2002_Status] label: Tendered", screen);
                Assert.Contains("label: 1007", screen);
                Assert.Contains("label: Store 112", screen);
                Assert.Contains("[AID_Trip2002_Accept] button", screen);
            }
        }

        [Fact]
        public void K4_AcceptTenderWithTractorNumberThenEditIt()
        {
            using (var app = LogIn())
            {
                app.Do("tap " + Holder(app.Screen, "Load 1006"));
                // The accept button's id carries the load number. Accepting asks for a tractor
                // number before Submit.
                app.Do("tap AID_Load1006_Accept");
                app.Do("type AID_TenderAccept_TractorNumber TR-777");
                var screen = app.Do("tap AID_TenderAccept_Submit");
                Assert.Contains("== CarrierLoadDetailsPage ==", screen);
                Assert.Contains("[AID_Load1006_Status] label: Tender accepted", screen);
                Assert.Contains("[AID_LoadDetail_Tractor] label: TR-777", screen);
                // Once the tender is accepted, the accept button is removed from the details page.
                Assert.DoesNotContain("AID_Load1006_Accept", screen);

                // Editing reuses the tractor-number entry from the accept flow, but saves through
                // Update instead of Submit.
                Assert.Contains("[AID_PageTitle] label: Edit tractor", app.Do("tap AID_LoadDetail_EditTractor"));
                app.Do("type AID_TenderAccept_TractorNumber TR-888");
                Assert.Contains("[AID_LoadDetail_Tractor] label: TR-888", app.Do("tap AID_TenderAccept_Update"));
                // Back on the home the count is 2, because accepting Load 1006 removed one of the
                // three tendered items.
                Assert.Contains("label: 2 Tendered", app.Do("back"));
            }
        }

        [Fact]
        public void K5_DeclineATripTenderAndAnAcceptedLoad()
        {
            using (var app = LogIn())
            {
                app.Do("tap " + Holder(app.Screen, "Trip 2002"));
                // Declining needs a reason, tapped by its text, and a comment, typed into
                // AID_Comments.
                var screen = app.Do("tap AID_Trip2002_Decline");
                Assert.Contains("== CarrierDeclineTenderPage ==", screen);
                app.Do("tap " + Holder(screen, "Lane not served"));
                app.Do("type AID_Comments Lane closed for winter");
                Assert.Contains("[AID_Trip2002_Status] label: Tender rejected", app.Do("tap AID_DeclineTender_Accept"));
                app.Do("back");
                // The tendered stack keeps 2 items and no longer lists the declined trip.
                screen = app.Do("tap AID_Landing_Stack_Tendered");
                Assert.Contains("label: 2 Tendered", screen);
                Assert.DoesNotContain("Trip 2002", screen);

                // An accepted load can be declined as well, but only through the More menu, since
                // its details page has no decline button.
                app.Do("tap " + Holder(app.Do("tap AID_Landing_Stack_Accepted"), "Load 1001"));
                app.Do("tap " + Holder(app.Do("tap AID_Nav_More"), "Decline tender"));
                // Here the reason is chosen by its id, AID_Description_1, instead of its text.
                app.Do("tap AID_Description_1");
                Assert.Contains("[AID_Load1001_Status] label: Tender rejected", app.Do("tap AID_DeclineTender_Accept"));
                app.Do("back");
                // The declined load leaves the accepted stack.
                Assert.DoesNotContain("Load 1001", app.Do("tap AID_Landing_Stack_Accepted"));
            }
        }

        [Fact]
        public void K8_ConfirmPickupAndDelivery()
        {
            using (var app = LogIn())
            {
                // Opens trip 2001 from the accepted stack, then its pick stop by name; the stop's
                // status starts as Pending.
                var screen = app.Do("tap AID_Landing_Stack_Accepted");
                screen = app.Do("tap " + Holder(screen, "Trip 2001"));
                screen = app.Do("tap " + Holder(screen, "Cold Springs Bottling"));
                Assert.Contains("[AID_StopDetail_Status] label: Pending", screen);
                // Confirming takes two taps: the stop's confirm button, then
                // AID_ConfirmDelivery_Confirm on the page it opens. The same confirm id is used
                // for pickup and for delivery.
                app.Do("tap AID_StopDetail_ConfirmPickup");
                screen = app.Do("tap AID_ConfirmDelivery_Confirm");
                Assert.Contains("[AID_StopDetail_StopType] label: Pick", screen);
                Assert.Contains("[AID_StopDetail_Status] label: Completed", screen);

                // Next moves from the pick stop to the drop stop.
                Assert.Contains("label: Corner Stores Peoria", app.Do("tap AID_StopDetail_Next"));
                // The delivery confirmation page lists shipment 5006 before it is confirmed.
                Assert.Contains("label: 5006", app.Do("tap AID_StopDetail_ConfirmDelivery"));
                screen = app.Do("tap AID_ConfirmDelivery_Confirm");
                Assert.Contains("[AID_StopDetail_StopType] label: Drop", screen);
                Assert.Contains("[AID_StopDetail_Status] label: Completed", screen);
                // After the delivery is confirmed, the ConfirmDelivery button is gone.
                Assert.DoesNotContain("AID_StopDetail_ConfirmDelivery", screen);
            }
        }

        [Fact]
        public void K11_TrackingDetailsShowTheDriversEvents()
        {
            // _server.Url is concatenated with "api/" as a string, so it has to end in a slash for
            // the relative paths below to resolve.
            using (var http = new HttpClient { BaseAddress = new Uri(_server.Url + "api/") })
            {
                // Signs in as driver1 over REST and reads AccessToken from the JSON reply. .Result
                // blocks, because the test method is synchronous.
                var login = http.PostAsJsonAsync("oauth/login", new { username = "driver1", password = "Drive#2026" }).Result;
                var token = login.Content.ReadFromJsonAsync<JsonElement>().Result.GetProperty("AccessToken").GetString();
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                // Starting duty on load 1003 as the driver creates the event that the carrier's
                // tracking page should then show. The endpoint answers with a JSON boolean.
                Assert.True(http.PostAsJsonAsync("driver/startDuty", new { entityID = "1003" }).Result.Content.ReadFromJsonAsync<bool>().Result);
            }
            using (var app = LogIn())
            {
                var screen = app.Do("tap AID_Landing_Stack_Accepted");
                app.Do("tap " + Holder(screen, "Load 1003"));
                screen = app.Do("tap " + Holder(app.Do("tap AID_Nav_More"), "Tracking details"));
                Assert.Contains("== CarrierTrackingDetailsPage ==", screen);
                Assert.Contains("[AID_Status1] label: Duty started", screen);
                Assert.Contains("[AID_Carrier1] label: Northwind Haulage", screen);
                // The date is matched loosely, as a token without spaces or 'T' followed by h:mm.
                // This proves a display format, not an ISO timestamp, whatever day the test runs.
                Assert.Matches(@"\[AID_Date1\] label: [^\sT]+ \d{1,2}:\d\d", screen);
            }
        }

        [Fact]
        public void K12_FreightCharges()
        {
            using (var app = LogIn())
            {
                app.Do("tap " + Holder(app.Screen, "Load 1002"));
                var screen = app.Do("tap AID_LoadDetail_FreightCharges");
                Assert.Contains("== CarrierTenderedPage ==", screen);
                // Worked numbers: line haul 1443.20 plus surcharge 196.80 gives the total of
                // 1640.00.
                Assert.Contains("[TotalFreightCharges] label: 1640.00", screen);
                Assert.Contains("[AID_SurchargeValue] label: 196.80", screen);
                // The line-haul amount is the label with a numeric id on the line right after the
                // "Line haul" label.
                Assert.Matches(@"label: Line haul\n\[\d+\] label: 1443.20\n", screen);

                // Two backs return to the landing page.
                Steps(app, "back", "back");
                screen = app.Do("tap " + Holder(app.Do("tap AID_Landing_Stack_Accepted"), "Trip 2001"));
                // A trip's charges open from the control labelled "Order value", found through
                // IdOf, and total 1320.00.
                Assert.Contains("[TotalFreightCharges] label: 1320.00", app.Do("tap " + IdOf(screen, "button: Order value")));
            }
        }
    }
}
