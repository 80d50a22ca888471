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
        /// <summary>
        /// Ends on the trip details of the first accepted card, where callers then tap
        /// AID_TripDetail_StartDuty. It always uses _device, so a second sign-in within one test
        /// needs another device name, as the team partner test shows.
        /// </summary>
        private HostProcess LoadDetails(string driver = "driver1")
        {
            var app = new HostProcess(_server.Url, _device);
            Steps(app, "type 2 TRANSDEMO", "tap 3", "type txtUsername " + driver, "type txtPassword Drive#2026", "tap btnLogin",
                "locate 41.59 -87.34", "tap AID_Accepted_Card1");
            return app;
        }

        /// <summary>On duty, the pick stop done, delivering at the drop stop.</summary>
        private HostProcess Delivering(string driver = "driver1")
        {
            var app = LoadDetails(driver);
            // Starts duty, then arrives, checks in, picks up and checks out at the pick stop, then
            // arrives, checks in and starts delivery at the next stop, leaving the app on its
            // processing page.
            Steps(app, "tap AID_TripDetail_StartDuty", "answer Confirm", "tap AID_OnDuty_Arrive", "tap AID_CheckIn", "tap AID_DockIn_StartPickup",
                "tap AID_Processing_CompletePickup", "tap AID_Summary_Checkout", "tap AID_OnDuty_Arrive", "tap AID_CheckIn", "tap AID_DockIn_StartDelivery");
            return app;
        }

        [Fact]
        public void D12_EditTheShipmentActualsAndPodCode()
        {
            using (var app = Delivering())
            {
                // Before Edit the shipment's planned quantities show.
                Assert.Contains("[AID_ShipmentDetail_Pallets] entry \"Pallets\": 6 (off)", app.Do("tap AID_Drop_ViewDetails1"));
                // Editing starts from the planned actuals.
                Assert.Contains("[AID_ShipmentDetail_Pallets] entry \"Pallets\": 6", app.Do("tap AID_ShipmentDetail_Edit"));
                // Element 9 on the edit screen opens the shipment-level POD exception codes, and
                // the code picked as element 3 is read back as Damaged.
                Assert.Contains("== ShipmentPodExceptionCodesPage ==", app.Do("tap 9"));
                Steps(app, "tap 3", "tap AID_POD_Continue");
                Assert.Contains("[AID_ShipmentDetail_PodCode] label: Damaged", app.Screen);
                Steps(app, "type AID_ShipmentDetail_Pallets 0", "type AID_ShipmentDetail_Pieces 0");
                // AID_AttachNav_Delete saves on this screen; zero pallets and zero pieces are
                // refused with an alert instead of being saved.
                Assert.Contains("Pallets and pieces must be greater than zero.", app.Do("tap AID_AttachNav_Delete"));
                // OK dismisses the alert, and valid quantities are then typed over the zeros.
                Steps(app, "answer OK", "type AID_ShipmentDetail_Pallets 9", "type AID_ShipmentDetail_Pieces 85", "type AID_ShipmentDetail_Weight 7900");
                var screen = app.Do("tap AID_AttachNav_Delete");
                Assert.Contains("Shipment quantities updated.", screen);
                // The Edit button is back, so the screen has left edit mode after saving.
                Assert.Contains("[AID_ShipmentDetail_Edit]", screen);
                // The saved actuals and code are read back when the shipment is opened again.
                app.Do("back");
                screen = app.Do("tap AID_Drop_ViewDetails1");
                Assert.Contains("[AID_ShipmentDetail_PodCode] label: Damaged", screen);
                // The entries end in (off) again, as they do outside edit mode, and they hold the
                // saved values.
                Assert.Contains("[AID_ShipmentDetail_Pieces] entry \"Pieces\": 85 (off)", screen);
                // The delivery's POD sends them.
                Steps(app, "back", "tap AID_Processing_CompleteDelivery", "sign 10,10 50,50 90,20", "tap AID_SignAuth_Accept", "tap AID_Summary_POD",
                    "tap AID_Processing_POD");
                // The server holds the typed quantities on the shipment as strings.
                Assert.Contains("\"ReceivedPallets\":\"9\",\"ReceivedPieces\":\"85\",\"ReceivedWeight\":\"7900\"", ServersAnswer("shipment/shipmentDetail?shipmentID=SH-5005"));
                // Opened again after the POD, the shipment still shows its quantities.
                screen = Steps(app, "tap AID_Summary_Checkout", "tap 6", "tap AID_StopDetail_Shipments");
                // The weight is matched as any whole number, with the entry in its (off) state.
                Assert.Matches(@"\[AID_ShipmentDetail_Weight\] entry ""Weight"": \d+ \(off\)", app.Do("tap " + IdOf(screen, "label: 5005")));
            }
        }

        [Fact]
        public void D12_TheActualsOfAStopWhosePodWaitsOutlastThePodOfTheNextStop()
        {
            using (var app = SignIn("driver1", "Drive#2026"))
            {
                // Builds the commands from arrival to signature for one drop stop with the given
                // pallet count; the POD itself is not marked inside it.
                string[] Deliver(string pallets) => new[] { "tap AID_OnDuty_Arrive", "tap AID_CheckIn", "tap AID_DockIn_StartDelivery", "tap AID_Drop_ViewDetails1",
                    "tap AID_ShipmentDetail_Edit", "type AID_ShipmentDetail_Pallets " + pallets, "tap AID_AttachNav_Delete", "back",
                    "tap AID_Processing_CompleteDelivery", "sign 10,10 50,50 90,20", "tap AID_SignAuth_Accept" };
                // Opens the second accepted card and finishes its pick stop, so the two Deliver
                // calls run at the two drop stops that follow.
                Steps(app, "locate 41.59 -87.34", "tap AID_Accepted_Card2", "tap AID_TripDetail_StartDuty", "answer Confirm", "tap AID_OnDuty_Arrive", "tap AID_CheckIn",
                    "tap AID_DockIn_StartPickup", "tap AID_Processing_CompletePickup", "tap AID_Summary_Checkout");
                // Trip 2001: stop 20012 is left with its POD pending, and stop 20013's POD is marked first.
                Steps(app, Deliver("9"));
                Steps(app, "tap AID_Summary_Checkout");
                // The second stop saves 7 pallets, so a final 9 can only come from the first
                // stop's own saved actuals.
                Steps(app, Deliver("7"));
                // Marks the second stop's POD and ends the assignment, then reopens the trip from
                // the partially completed list and marks the first stop's POD there.
                Steps(app, "tap AID_Summary_POD", "tap AID_Processing_POD", "tap AID_Summary_Checkout", "tap AID_EndAssignment_End", "answer OK",
                    "tap AID_PartiallyCompletedBar", "tap 2", "tap 7", "tap AID_Summary_POD", "tap AID_Processing_POD");
                Assert.Contains("\"ReceivedPallets\":\"9\"", ServersAnswer("shipment/shipmentDetail?shipmentID=SH-5006"));
            }
        }

        [Fact]
        public void D13_TheStopPodCodeGoesWithTheDelivery()
        {
            // driver2 delivers with one POD code for the whole stop (POD_STOP_LEVEL).
            using (var app = Delivering("driver2"))
            {
                // For this driver, Complete delivery leads to the stop-level POD codes page before
                // the signature.
                Assert.Contains("== PodExceptionCodesPage ==", app.Do("tap AID_Processing_CompleteDelivery"));
                Steps(app, "tap 3", "tap AID_POD_Continue", "sign 10,10 50,50 90,20", "tap AID_SignAuth_Accept");
                Assert.DoesNotContain("label: >", app.Screen);
                // The code picked as element 3 is stored on drop stop 10032 as REFUSED.
                Assert.Contains("\"PodCode\":\"REFUSED\"", ServersAnswer("stop/getStopDetails/10032"));
            }
        }

        [Fact]
        public void D14_ScanTheDeliveryQrCode()
        {
            using (var app = Delivering())
            {
                Assert.Contains("== ZXingScannerPage ==", app.Do("tap AID_Processing_Scan"));
                // Feeds 5005 to the scanner as if it were read from a QR code, and the scan page
                // then shows the shipment as SH-5005.
                var screen = app.Do("scan 5005");
                Assert.Contains("== QRCodePodScanPage ==", screen);
                Assert.Contains("[AID_QRPod_EntityId] label: SH-5005", screen);
                // Complete on the scan page returns to the stop's processing page.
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
                // The code is the four characters right after the prefix.
                var code = line.Substring("Delivery code for DRV001: ".Length, 4);
                for (var i = 0; i < 4; i++)
                {
                    // Each digit goes into its own box, numbered 1 to 4, and the asserts below
                    // expect the fourth digit to confirm the code with no further tap.
                    app.Do($"type AID_OTPAuth_OTPText{i + 1} {code[i]}");
                }
                Assert.Contains("== StopProcessingSummaryPage ==", app.Screen);
                Assert.Contains("* toast: Code confirmed", app.Screen);
            }
        }

        [Fact]
        public void D18_OpenAPartiallyCompletedAssignment()
        {
            using (var app = LoadDetails())
            {
                // Finishes the pick, skips the delivery and ends the assignment, answering No and
                // then OK, which leaves the load partly done.
                Steps(app, "tap AID_TripDetail_StartDuty", "answer Confirm", "tap AID_OnDuty_Arrive", "tap AID_CheckIn", "tap AID_DockIn_StartPickup",
                    "tap AID_Processing_CompletePickup", "tap AID_Summary_Checkout", "tap AID_Nav_More", "tap Skip delivery", "answer Confirm",
                    "tap AID_EndAssignment_End", "answer No", "answer OK");
                var screen = app.Do("tap AID_PartiallyCompletedBar");
                Assert.Contains("== PartiallyCompletedAssignmentsPage ==", screen);
                // The list shows the load as element 2, and the next tap opens it.
                Assert.Contains("[2] label: Load 1003", screen);
                screen = app.Do("tap 2");
                Assert.Contains("== PartiallyCompletedAssignmentDetailsPage ==", screen);
                Assert.Contains("[10] label: Skipped", screen);
                // Element 9 opens the drop stop's details.
                Assert.Contains("[AID_StopDetail_StopName] label: Assembly Plant 4", app.Do("tap 9"));
            }
        }

        [Fact]
        public void D18_FinishThePendingPodFromThePartiallyCompletedList()
        {
            using (var app = Delivering())
            {
                // The delivery is signed, but its POD is not marked before checkout and ending the
                // assignment, so the stop stays pending.
                Steps(app, "tap AID_Processing_CompleteDelivery", "sign 10,10 50,50 90,20", "tap AID_SignAuth_Accept", "tap AID_Summary_Checkout",
                    "tap AID_EndAssignment_End", "answer OK", "tap AID_PartiallyCompletedBar");
                // The stop left with its POD pending reads Completed to the driver, with the pending icon.
                var screen = app.Do("tap 2");
                Assert.Contains("[10] label: Completed", screen);
                Assert.Contains("[AID_StopNextIcon2] image: resource://TransApp.Resources.alert.svg", screen);
                // Marking the POD from the stop's summary clears the last pending task.
                Steps(app, "tap 9", "tap AID_Summary_POD", "tap AID_Processing_POD");
                Assert.Contains("All pending tasks are completed", app.Do("tap AID_Summary_Done"));
                Assert.DoesNotContain("Load 1003", app.Do("answer OK"));
                // Once nothing is pending, the partially completed bar is gone from the page left
                // behind.
                Assert.DoesNotContain("AID_PartiallyCompletedBar", app.Do("back"));
                Assert.Contains("\"status\":\"Completed\"", ServersAnswer("load/getLoadDetails/1003"));
            }
        }

        [Fact]
        public void D18_TheTeamPartnerFinishesThePendingPodForTheWholeStop()
        {
            using (var app = Delivering())
            {
                // driver1 leaves the drop stop with its POD pending and ends the assignment.
                Steps(app, "tap AID_Processing_CompleteDelivery", "sign 10,10 50,50 90,20", "tap AID_SignAuth_Accept", "tap AID_Summary_Checkout",
                    "tap AID_EndAssignment_End", "answer OK");
            }
            // driver2 (POD_STOP_LEVEL) marks one POD code for the stop, off duty, on a device of its own.
            using (var app = new HostProcess(_server.Url, _device + "-2"))
            {
                // The partner signs in without going on duty, opens the pending stop, marks the
                // POD with the code at element 5 and signs.
                Steps(app, "type 2 TRANSDEMO", "tap 3", "type txtUsername driver2", "type txtPassword Drive#2026", "tap btnLogin",
                    "tap AID_PartiallyCompletedBar", "tap 2", "tap 9", "tap AID_Summary_POD", "tap AID_Processing_POD", "tap 5", "tap AID_POD_Continue",
                    "sign 10,10 50,50 90,20", "tap AID_SignAuth_Accept");
                Assert.Contains("All pending tasks are completed", app.Do("tap AID_Summary_Done"));
                // The code is stored on the stop as PARTIAL, and the server then has the load as
                // completed.
                Assert.Contains("\"PodCode\":\"PARTIAL\"", ServersAnswer("stop/getStopDetails/10032"));
                Assert.Contains("\"status\":\"Completed\"", ServersAnswer("load/getLoadDetails/1003"));
            }
        }

        [Fact]
        public void D22_ViewAStopItsContactAndMap()
        {
            using (var app = LoadDetails())
            {
                // The stop ID 10031 is also the id of its element on the trip details screen.
                Assert.Contains("== StopDetailsPage ==", app.Do("tap 10031"));
                var screen = app.Do("tap AID_StopDetail_Next");
                // Next moves on to the following stop, 10032, and the page fields follow it.
                Assert.Contains("[AID_StopDetail_StopName] label: Assembly Plant 4", screen);
                Assert.Contains("[AID_StopDetail_Status] label: Drop Pending", screen);
                // The stop has the seeded dock commitment DC-1.
                Assert.Contains("[AID_StopDetail_Location] label: Indianapolis, IN, US", screen);
                Assert.Contains("[AID_StopDetail_Dock] label: IND-D1", screen);
                // The More menu and the attach options follow the stop shown.
                Assert.Contains("[Skip delivery] label: Skip delivery", app.Do("tap AID_Nav_More"));
                Steps(app, "tap AID_Popup_Close", "tap AID_StopDetail_Attach", "photo " + Photo());
                // The attachment is tied to stop 10032, the stop shown, not the one the page was
                // opened with.
                Assert.Contains("[AID_Attachments_EntityCode] label: 10032", app.Do("tap AID_Attach_Camera"));
                app.Do("back");
                // The stop's shipments list opens a shipment.
                screen = app.Do("tap AID_StopDetail_Shipments");
                Assert.Contains("[AID_ShipmentDetail_ShipmentNumber] label: 5005", app.Do("tap " + IdOf(screen, "label: 5005")));
                // Two backs leave the shipment and its list and return to the stop page.
                Steps(app, "back", "back");
                Assert.Contains("[AID_Contact_PrimaryPhone] label: +1 555 1302", app.Do("tap AID_StopDetail_Contact"));
                // Send email opens a mailto link to the stop contact's address.
                Assert.Contains("* opens mailto:receiving@plant4.test", app.Do("tap AID_Contact_SendEmail"));
                // Back on the stop it was left on, not the one it was opened with.
                Assert.Contains("[AID_StopDetail_StopName] label: Assembly Plant 4", app.Do("back"));
                // The stop map opens for the stop shown, the one in Indianapolis.
                screen = app.Do("tap AID_StopDetail_ViewMap");
                Assert.Contains("== StopMapPage ==", screen);
                Assert.Contains("[AID_StopMap_StopCity] label: Indianapolis", screen);
            }
        }
    }
}
