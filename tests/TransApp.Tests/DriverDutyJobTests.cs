/*
 * Drives driver1 through the on-duty work of load 1003 with typed commands, using one HostProcess
 * per test. Each test checks the text screen that each step returns, and in places also the
 * server's JSON for the stop. Home, LoadDetails and OnDuty build on each other, so every test
 * starts from sign-in and adds only the taps it needs. PickStop holds the arrive, check-in and
 * dock-in taps that the stop tests share. No state is shared between tests, so the later tests
 * replay every earlier step of the stop. D25 and D26 work on activities from the home page and
 * never go on duty.
 */
using System;
using System.IO;
using Xunit;

namespace TransApp.Tests
{
    /// <summary>
    /// The driver's on-duty jobs (D5 start duty to D17 end assignment) on the accepted load 1003 (a pick stop in
    /// Gary, a drop stop in Indianapolis) and the duty-status activities (D25, D26), driven as a user does through the
    /// host stand-in against the server stand-in.
    /// </summary>
    public class DriverDutyJobTests : JobTest
    {
        /// <summary>driver1 signed in on the home page, the phone near the first stop.</summary>
        private HostProcess Home()
        {
            var app = new HostProcess(_server.Url, _device);
            // Types TRANSDEMO into the field with id 2, taps element 3 and signs in. It then sets
            // the phone's position, so pages that need a location fix already have one.
            Steps(app, "type 2 TRANSDEMO", "tap 3", "type txtUsername driver1", "type txtPassword Drive#2026", "tap btnLogin", "locate 41.59 -87.34");
            return app;
        }

        private HostProcess LoadDetails()
        {
            var app = Home();
            // Card1 of the accepted tab is load 1003, as D1 in DriverHomeJobTests shows. Its
            // details page carries the Start duty button.
            app.Do("tap AID_Accepted_Card1");
            return app;
        }

        private HostProcess OnDuty()
        {
            var app = LoadDetails();
            // Start duty only raises an alert. The on-duty map appears only once Confirm is
            // answered.
            Steps(app, "tap AID_TripDetail_StartDuty", "answer Confirm");
            return app;
        }

        /// <summary>
        /// Each tap acts on the page the previous tap opened, so the order matters. The array ends
        /// on the processing page of the pick stop, as D10 checks.
        /// </summary>
        private static readonly string[] PickStop = { "tap AID_OnDuty_Arrive", "tap AID_CheckIn", "tap AID_DockIn_StartPickup" };

        [Fact]
        public void D5_StartDutyOpensTheMapOfTheFirstStop()
        {
            using (var app = LoadDetails())
            {
                // Tapping Start duty alone changes nothing yet: the Confirm alert must still be
                // answered.
                Assert.Contains("== alert: Confirm ==", app.Do("tap AID_TripDetail_StartDuty"));
                var screen = app.Do("answer Confirm");
                Assert.Contains("== OnDutyMapPage ==", screen);
                // 1/2 means the load has two stops and duty begins at the first one.
                Assert.Contains("[AID_OnDuty_StopIndex] label: 1/2 Stops", screen);
                Assert.Contains("Gary, IN, US", screen);
                // D1: the home page's on-duty bar opens the on-duty work again.
                Assert.Contains("[AID_OnDutyAssignmentID] label: On duty - Load 1003", Steps(app, "tap AID_Nav_More", "tap My assignments"));
                // The on-duty bar label found above is itself a tappable element that leads back
                // to the map.
                Assert.Contains("== OnDutyMapPage ==", app.Do("tap AID_OnDutyAssignmentID"));
            }
        }

        [Fact]
        public void D7_ArriveAtTheStop()
        {
            using (var app = OnDuty())
            {
                var screen = app.Do("tap AID_OnDuty_Arrive");
                Assert.Contains("== StopArrivedCheckinPage ==", screen);
                Assert.Contains("You arrived at Pick Stop", screen);
                Assert.Contains("Midwest Parts", screen);
            }
        }

        [Fact]
        public void D9_CheckInAtTheStop()
        {
            using (var app = OnDuty())
            {
                // Check-in is reachable only after Arrive, so the test repeats that step first.
                app.Do("tap AID_OnDuty_Arrive");
                var screen = app.Do("tap AID_CheckIn");
                Assert.Contains("== StopDockInPage ==", screen);
                Assert.Contains("You checked in at Pick Stop", screen);
                Assert.Contains("[AID_DockIn_StartPickup]", screen);
            }
        }

        [Fact]
        public void D10_DockInStartsLoading()
        {
            using (var app = OnDuty())
            {
                // The screen that Steps returns is checked as the processing page that PickStop
                // ends on.
                var screen = Steps(app, PickStop);
                Assert.Contains("== ProcessingStopPage ==", screen);
                Assert.Contains("[AID_Pick_ShipmentNumber1] label: 5005", screen);
                Assert.Contains("[AID_Processing_CompletePickup]", screen);
            }
        }

        [Fact]
        public void D11_CompletePickupLeadsToTheStopSummary()
        {
            using (var app = OnDuty())
            {
                Steps(app, PickStop);
                // Complete pickup is tapped on the processing page reached by PickStop.
                var screen = app.Do("tap AID_Processing_CompletePickup");
                Assert.Contains("== StopProcessingSummaryPage ==", screen);
                Assert.Contains("[AID_Summary_CompletePickup]", screen);
                // A task still to do shows its row's arrow.
                Assert.DoesNotContain("label: >", screen);
            }
        }

        [Fact]
        public void D16_CheckOutConfirmsTheStopAndGoesToTheNext()
        {
            using (var app = OnDuty())
            {
                Steps(app, PickStop);
                app.Do("tap AID_Processing_CompletePickup");
                // Checkout closes the pick stop. The map moves on to stop 2 of 2, and the server's
                // details for stop 10031 must read DisplayStatus Completed, so the check covers
                // both the screen and the stored state.
                var screen = app.Do("tap AID_Summary_Checkout");
                Assert.Contains("== OnDutyMapPage ==", screen);
                Assert.Contains("[AID_OnDuty_StopIndex] label: 2/2 Stops", screen);
                Assert.Contains("Indianapolis, IN, US", screen);
                Assert.Contains("\"DisplayStatus\":\"Completed\"", ServersAnswer("stop/getStopDetails/10031"));
            }
        }

        [Fact]
        public void D8_SkipTheDeliveryAndReturnToIt()
        {
            using (var app = Home())
            {
                // With the location service on (D31) ...
                Steps(app, "tap " + Holder(app.Do("tap AID_HamburgerMenu_Btn"), "Settings"), "toggle AID_Settings_GeoLocation", "back",
                    "tap AID_Accepted_Card1", "tap AID_TripDetail_StartDuty", "answer Confirm");
                // The location switch was changed before duty started, so this run reaches the
                // stop with that setting in effect.
                Steps(app, PickStop);
                // Skip delivery is in the More menu of the second stop. After Confirm it ends on
                // the assignment summary, where that stop is labelled Skipped.
                Steps(app, "tap AID_Processing_CompletePickup", "tap AID_Summary_Checkout", "tap AID_Nav_More", "tap Skip delivery");
                var screen = app.Do("answer Confirm");
                Assert.Contains("== EndAssignmentPage ==", screen);
                Assert.Contains("[9] label: Skipped", screen);
                // Element 6 on the summary raises Revisit stop. Answering Yes returns to the
                // skipped stop's map.
                Assert.Contains("== alert: Revisit stop ==", app.Do("tap 6"));
                screen = app.Do("answer Yes");
                Assert.Contains("== OnDutyMapPage ==", screen);
                Assert.Contains("Indianapolis, IN, US", screen);
            }
        }

        [Fact]
        public void D17_EndTheAssignmentAfterTheLastStop()
        {
            using (var app = Home())
            {
                // With the location service on (D31) ...
                Steps(app, "tap " + Holder(app.Do("tap AID_HamburgerMenu_Btn"), "Settings"), "toggle AID_Settings_GeoLocation", "back",
                    "tap AID_Accepted_Card1", "tap AID_TripDetail_StartDuty", "answer Confirm");
                // This is the same pick stop as in D16, followed by the delivery stop with its
                // signature and POD.
                Steps(app, PickStop);
                Steps(app, "tap AID_Processing_CompletePickup", "tap AID_Summary_Checkout",
                    "tap AID_OnDuty_Arrive", "tap AID_CheckIn", "tap AID_DockIn_StartDelivery", "tap AID_Processing_CompleteDelivery",
                    "sign 10,10 50,50 90,20", "type AID_SignAuth_txtSignedBy Pat Receiver", "tap AID_SignAuth_Accept", "tap AID_Summary_POD");
                // The POD is marked on the processing stop page: no task of the stop is left.
                Assert.DoesNotContain("label: >", app.Do("tap AID_Processing_POD"));
                // With no task of the last stop left, checkout goes to End assignment rather than
                // back to the map. Every stop is listed as Completed and none as Pending.
                var screen = app.Do("tap AID_Summary_Checkout");
                Assert.Contains("== EndAssignmentPage ==", screen);
                Assert.Contains("label: Completed", screen);
                Assert.DoesNotContain("label: Pending", screen);
                // Ending reports Success. After OK, the home page has dropped load 1003 and the
                // partly-completed bar, while Trip 2001 is still listed.
                Assert.Contains("== alert: Success ==", app.Do("tap AID_EndAssignment_End"));
                screen = app.Do("answer OK");
                Assert.Contains("== LandingPage ==", screen);
                Assert.DoesNotContain("Load 1003", screen);
                Assert.DoesNotContain("AID_PartiallyCompletedBar", screen);
                Assert.Contains("Trip 2001", screen);
                // ... End stops it: the next duty sends no position while the Settings switch reads off.
                Steps(app, "tap AID_Accepted_Card1", "tap AID_TripDetail_StartDuty", "answer Confirm");
                // Load 1003 has left the accepted list, so Card1 is now Trip 2001. NextLine must
                // return null for its position line within the 8000 limit.
                Assert.Null(_server.NextLine("Position of 2001", 8000));
            }
        }

        [Fact]
        public void D25_StartAndEndTheCurrentActivity()
        {
            using (var app = Home())
            {
                // ACTIVITY opens the list of current activities. Element 2 is the Start button of
                // the first row.
                Steps(app, "tap AID_Nav_Activity", "tap ACTIVITY");
                // The first row's Start button.
                var screen = app.Do("tap 2");
                Assert.Contains("In progress", screen);
                // Starting the row sets the driver-name bar's label to DRIVING.
                Assert.Contains("[AID_Nav_DriverName] label: DRIVING", screen);
                // A second tap on the same element ends the activity, so nothing is in progress
                // afterwards.
                screen = app.Do("tap 2");
                Assert.DoesNotContain("In progress", screen);
            }
        }

        [Fact]
        public void D26_AddEditAndDeleteAnActivityOfYesterday()
        {
            using (var app = Home())
            {
                // Previous moves the log to the day before. The Alerts nav button then opens the
                // add-activity form, where a break from 08:00 to 08:30 is chosen.
                Steps(app, "tap AID_Nav_Activity", "tap ACTIVITY LOG", "tap AID_ActivityLog_Previous", "tap AID_Nav_Alerts",
                    "pick AID_AddActivity_Activity Break", "pick AID_AddActivity_StartTime 08:00", "pick AID_AddActivity_EndTime 08:30");
                var screen = app.Do("tap AID_AddActivity_Save");
                Assert.Contains("== ActivityLogPage ==", screen);
                Assert.Contains("label: BREAK", screen);
                // The pattern accepts the end time with or without a leading zero, so both 8:30
                // and 08:30 match.
                Assert.Matches(@"\] label: [^\sT]+ 0?8:30\b", screen);
                // Element 1 selects the break's row. Edit reopens it, and only the end time moves
                // to 08:45.
                Steps(app, "tap 1", "tap AID_ActivityLog_Edit", "pick AID_AddActivity_EndTime 08:45");
                Assert.Matches(@"\] label: [^\sT]+ 0?8:45\b", app.Do("tap AID_AddActivity_Save"));
                // An activity within another of the day is refused.
                Steps(app, "tap AID_Nav_Alerts", "pick AID_AddActivity_Activity On duty, not driving", "pick AID_AddActivity_StartTime 10:00",
                    "pick AID_AddActivity_EndTime 11:15", "tap AID_AddActivity_Save", "tap AID_Nav_Alerts", "pick AID_AddActivity_Activity Sleeper berth",
                    "pick AID_AddActivity_StartTime 10:30", "pick AID_AddActivity_EndTime 10:45");
                // 10:30–10:45 lies inside the 10:00–11:15 entry saved just before, so Save is
                // refused with the overlap message.
                Assert.Contains("This activity overlaps another activity", app.Do("tap AID_AddActivity_Save"));
                // After OK, the refused form is cancelled and row 1 is deleted. The confirmation
                // is then read from app.Screen without sending a further command.
                Steps(app, "answer OK", "tap AID_AddActivity_Cancel", "tap 1", "tap AID_ActivityLog_Delete");
                Assert.Contains("Activity deleted", app.Screen);
                Assert.DoesNotContain("ON_DUTY", app.Do("answer OK"));
            }
        }
    }
}
