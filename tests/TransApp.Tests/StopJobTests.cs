using System;
using System.IO;
using Xunit;

namespace TransApp.Tests
{
    /// <summary>
    /// The driver's jobs at a stop of the accepted load 1003 (shipments and actuals, QR scan, delivery code, stop
    /// details), driven as a user does through the host stand-in against the server stand-in.
    /// </summary>
    public class StopJobTests : JobTest
    {
        private HostProcess LoadDetails()
        {
            var app = new HostProcess(_server.Url, _device);
            Steps(app, "type 2 TRANSDEMO", "tap 3", "type txtUsername driver1", "type txtPassword Drive#2026", "tap btnLogin",
                "locate 41.59 -87.34", "tap AID_Accepted_Card1");
            return app;
        }

        /// <summary>On duty, the pick stop done, delivering at the drop stop.</summary>
        private HostProcess Delivering()
        {
            var app = LoadDetails();
            Steps(app, "tap AID_TripDetail_StartDuty", "answer Confirm", "tap AID_OnDuty_Arrive", "tap AID_CheckIn", "tap AID_DockIn_StartPickup",
                "tap AID_Processing_CompletePickup", "tap AID_Summary_Checkout", "tap AID_OnDuty_Arrive", "tap AID_CheckIn", "tap AID_DockIn_StartDelivery");
            return app;
        }

        [Fact]
        public void D12_EditTheShipmentActualsAndPodCode()
        {
            using (var app = Delivering())
            {
                var screen = app.Do("tap AID_Drop_ViewDetails1");
                Assert.Contains("== ShipmentDetailsPage ==", screen);
                Assert.Contains("[AID_ShipmentDetail_Pallets] entry \"Pallets\": 6 (off)", screen);
                Steps(app, "tap AID_ShipmentDetail_Edit", "tap 9");
                Assert.Contains("== ShipmentPodExceptionCodesPage ==", app.Screen);
                Steps(app, "tap 3", "tap AID_POD_Continue");
                Assert.Contains("[AID_ShipmentDetail_PodCode] label: Damaged", app.Screen);
                screen = app.Do("tap AID_AttachNav_Delete");
                Assert.Contains("Shipment quantities updated.", screen);
                Assert.Contains("[AID_ShipmentDetail_Edit]", screen);
                // The saved code is read back when the shipment is opened again.
                app.Do("back");
                Assert.Contains("[AID_ShipmentDetail_PodCode] label: Damaged", app.Do("tap AID_Drop_ViewDetails1"));
            }
        }

        [Fact]
        public void D14_ScanTheDeliveryQrCode()
        {
            using (var app = Delivering())
            {
                Assert.Contains("== ZXingScannerPage ==", app.Do("tap AID_Processing_Scan"));
                var screen = app.Do("scan 5005");
                Assert.Contains("== QRCodePodScanPage ==", screen);
                Assert.Contains("[AID_QRPod_EntityId] label: SH-5005", screen);
                Assert.Contains("== ProcessingStopPage ==", app.Do("tap AID_QRPod_Complete"));
            }
        }

        [Fact]
        public void D15_ConfirmTheDeliveryWithTheCode()
        {
            using (var app = Delivering())
            {
                Steps(app, "tap AID_Processing_CompleteDelivery", "tap AID_Authentication_ConfirmationCode", "tap AID_OTPAuth_ResendOTP");
                var line = _server.NextLine("Delivery code for DRV001: ");
                var code = line.Substring("Delivery code for DRV001: ".Length, 4);
                for (var i = 0; i < 4; i++)
                {
                    app.Do($"type AID_OTPAuth_OTPText{i + 1} {code[i]}");
                }
                Assert.Contains("== StopProcessingSummaryPage ==", app.Screen);
            }
        }

        [Fact]
        public void D18_OpenAPartiallyCompletedAssignment()
        {
            using (var app = LoadDetails())
            {
                Steps(app, "tap AID_TripDetail_StartDuty", "answer Confirm", "tap AID_OnDuty_Arrive", "tap AID_CheckIn", "tap AID_DockIn_StartPickup",
                    "tap AID_Processing_CompletePickup", "tap AID_Summary_Checkout", "tap AID_Nav_More", "tap Popup skip delivery", "answer Confirm",
                    "tap AID_EndAssignment_End", "answer No", "answer OK");
                var screen = app.Do("tap AID_PartiallyCompletedBar");
                Assert.Contains("== PartiallyCompletedAssignmentsPage ==", screen);
                Assert.Contains("[2] label: Load 1003", screen);
                screen = app.Do("tap 2");
                Assert.Contains("== PartiallyCompletedAssignmentDetailsPage ==", screen);
                Assert.Contains("[10] label: Skipped", screen);
                Assert.Contains("[AID_StopDetail_StopName] label: Assembly Plant 4", app.Do("tap 9"));
            }
        }

        [Fact]
        public void D22_ViewAStopItsContactAndMap()
        {
            using (var app = LoadDetails())
            {
                var screen = app.Do("tap 10032");
                Assert.Contains("== StopDetailsPage ==", screen);
                Assert.Contains("[AID_StopDetail_StopName] label: Assembly Plant 4", screen);
                Assert.Contains("[AID_StopDetail_Status] label: Drop Pending", screen);
                Assert.Contains("[AID_Contact_PrimaryPhone] label: +1 555 1302", app.Do("tap AID_StopDetail_Contact"));
                app.Do("back");
                screen = app.Do("tap AID_StopDetail_ViewMap");
                Assert.Contains("== StopMapPage ==", screen);
                Assert.Contains("[AID_StopMap_StopCity] label: Indianapolis", screen);
            }
        }
    }
}
