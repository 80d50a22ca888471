using System;
using System.IO;
using Xunit;

namespace TransApp.Tests
{
    /// <summary>
    /// The driver's on-duty jobs (D5 start duty to D17 end assignment) on the accepted load L1003 (a pick stop in
    /// Gary, a drop stop in Indianapolis), driven as a user does through the host stand-in against the server stand-in.
    /// </summary>
    public class DriverDutyJobTests : IDisposable
    {
        private readonly ServerStandIn _server = new ServerStandIn();
        private readonly string _device = Path.Combine(Path.GetTempPath(), "transapp-" + Guid.NewGuid().ToString("N"));

        public void Dispose() => _server.Dispose();

        private static string Steps(HostProcess app, params string[] commands)
        {
            foreach (var command in commands)
            {
                app.Do(command);
            }
            return app.Screen;
        }

        /// <summary>driver1 signed in, the phone near the first stop, on the details of L1003.</summary>
        private HostProcess LoadDetails()
        {
            var app = new HostProcess(_server.Url, _device);
            Steps(app, "type 2 TRANSDEMO", "tap 3", "type txtUsername driver1", "type txtPassword Drive#2026", "tap btnLogin",
                "locate 41.59 -87.34", "tap AID_Accepted_Card1");
            return app;
        }

        private HostProcess OnDuty()
        {
            var app = LoadDetails();
            Steps(app, "tap AID_TripDetail_StartDuty", "answer Confirm");
            return app;
        }

        private static readonly string[] PickStop = { "tap AID_OnDuty_Arrive", "tap AID_CheckIn", "tap AID_DockIn_StartPickup" };

        [Fact]
        public void D5_StartDutyOpensTheMapOfTheFirstStop()
        {
            using (var app = LoadDetails())
            {
                Assert.Contains("== alert: Confirm ==", app.Do("tap AID_TripDetail_StartDuty"));
                var screen = app.Do("answer Confirm");
                Assert.Contains("== OnDutyMapPage ==", screen);
                Assert.Contains("[AID_OnDuty_StopIndex] label: 1/2 Stops", screen);
                Assert.Contains("Gary, IN, US", screen);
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
                var screen = app.Do("tap AID_Summary_Checkout");
                Assert.Contains("== OnDutyMapPage ==", screen);
                Assert.Contains("[AID_OnDuty_StopIndex] label: 2/2 Stops", screen);
                Assert.Contains("Indianapolis, IN, US", screen);
            }
        }

        [Fact]
        public void D17_EndTheAssignmentAfterTheLastStop()
        {
            using (var app = OnDuty())
            {
                Steps(app, PickStop);
                Steps(app, "tap AID_Processing_CompletePickup", "tap AID_Summary_Checkout",
                    "tap AID_OnDuty_Arrive", "tap AID_CheckIn", "tap AID_DockIn_StartDelivery", "tap AID_Processing_CompleteDelivery",
                    "sign 10,10 50,50 90,20", "type AID_SignAuth_txtSignedBy Pat Receiver", "tap AID_SignAuth_Accept");
                Assert.Contains("== EndAssignmentPage ==", app.Do("tap AID_Summary_Checkout"));
                Assert.Contains("== alert: Success ==", app.Do("tap AID_EndAssignment_End"));
                var screen = app.Do("answer OK");
                Assert.Contains("== LandingPage ==", screen);
                Assert.DoesNotContain("Load L1003", screen);
                Assert.Contains("Trip T2001", screen);
            }
        }
    }
}
