/*
 * Drives further carrier journeys, each starting at the first stop of accepted trip 2001, which
 * FirstStopOfT2001 reaches by registering, logging in and tapping fixed ids. From there the tests
 * move between stops, shipments, proof processing, attachments and dock commitments using Do, and
 * check the returned screen text. K7 also reads the server's stored shipment through ServersAnswer
 * to check what a delivery confirmation sent. Bare numbers given to tap or toggle are the
 * bracketed ids that the screen text shows for controls without an AID name, so these tests depend
 * on the layout of each page.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

namespace TransApp.Tests
{
    /// <summary>
    /// More carrier jobs (K6 stop details, K7 shipments, K9 proof processing, K10 attachments, K14 dock commitments) driven as
    /// carrier1 on trip 2001, through the host stand-in against the server stand-in.
    /// </summary>
    public class CarrierMoreJobTests : JobTest
    {
        /// <summary>Logs in as carrier1 and opens the first stop of the accepted trip 2001.</summary>
        private HostProcess FirstStopOfT2001()
        {
            // Uses the same steps as CommonJobTests' Register and LogIn helpers: the customer key
            // goes into element 2, element 3 is tapped, then the login fields are filled.
            var app = new HostProcess(_server.Url, _device);
            app.Do("type 2 TRANSDEMO");
            app.Do("tap 3");
            app.Do("type txtUsername carrier1");
            app.Do("type txtPassword Carry#2026");
            app.Do("tap btnLogin");
            app.Do("tap AID_Landing_Stack_Accepted");
            // In the accepted stack, AID_Offered_Card3 opens trip 2001's details.
            Assert.Contains("== CarrierTripDetailsPage ==", app.Do("tap AID_Offered_Card3"));
            // Element 7 on the trip details page opens the first stop.
            Assert.Contains("== CarrierStopDetailsPage ==", app.Do("tap 7"));
            return app;
        }

        [Fact]
        public void K6_StopDetailsStepThroughTheStopsAndShowTheContact()
        {
            using (var app = FirstStopOfT2001())
            {
                // Next moves to stop 2 of 3, a drop stop with one shipment.
                var screen = app.Do("tap AID_StopDetail_Next");
                Assert.Contains("label: 2 / 3 Stops", screen);
                Assert.Contains("[AID_StopDetail_StopName] label: Corner Stores Peoria", screen);
                Assert.Contains("[AID_StopDetail_StopType] label: Drop", screen);
                Assert.Contains("[AID_StopDetail_Shipments] label: 1", screen);
                // A photo attached from here goes to the stop shown.
                Steps(app, "tap AID_StopDetail_Attach", "photo " + Photo());
                // The attachment's entity code is that of the stop shown: 20012 here, while K10
                // sees 20011 at the first stop.
                Assert.Contains("[AID_Attachments_EntityCode] label: 20012", app.Do("tap AID_Attach_Camera"));
                app.Do("back");
                // Previous returns to the first stop, a pick stop with two shipments.
                screen = app.Do("tap AID_StopDetail_Previous");
                Assert.Contains("[AID_StopDetail_StopName] label: Cold Springs Bottling", screen);
                Assert.Contains("[AID_StopDetail_Shipments] label: 2", screen);
                // The contact page carries the same stop name as the stop it was opened from.
                screen = app.Do("tap AID_StopDetail_Contact");
                Assert.Contains("== CarrierContactDetailsPage ==", screen);
                Assert.Contains("[AID_Contact_StopName] label: Cold Springs Bottling", screen);
            }
        }

        [Fact]
        public void K7_ShipmentsOfAStopAndAShipmentPodCode()
        {
            using (var app = FirstStopOfT2001())
            {
                var screen = app.Do("tap AID_StopDetail_Shipments");
                Assert.Contains("== CarrierShipmentsPage ==", screen);
                Assert.Contains("[AID_Total_Shipments_Value] label: 2", screen);
                // Each row pairs a sequence number with a shipment number on the next, indented
                // line: 1 with 5006, and 2 with 5007.
                Assert.Matches(@"\[AID_ShipmentSeq\] label: 1\n  \[\d+\] label: 5006\n", screen);
                Assert.Matches(@"label: 2\n  \[\d+\] label: 5007\n", screen);
                // Element 1 opens the first shipment, 5006.
                screen = app.Do("tap 1");
                Assert.Contains("== CarrierShipmentDetailsPage ==", screen);
                Assert.Contains("[AID_ShipmentDetail_ShipmentNumber] label: 5006", screen);
                Assert.Contains("[AID_ShipmentDetail_Volume] label: 700", screen);
                // At the pick stop the planned quantities show.
                Assert.Contains("\"Pallets\": 10 (off)\n[AID_ShipmentDetail_Pieces] entry \"Pieces\": 200 (off)\n[AID_ShipmentDetail_Weight] entry \"Weight\": 8000 (off)", screen);

                // Two backs return to the stop. Next and ConfirmDelivery then reach the drop
                // stop's confirmation page, where element 3 opens the shipment.
                app.Do("back");
                app.Do("back");
                app.Do("tap AID_StopDetail_Next");
                app.Do("tap AID_StopDetail_ConfirmDelivery");
                app.Do("tap 3");
                // Editing starts from the planned actuals.
                Assert.Contains("[AID_ShipmentDetail_Pallets] entry \"Pallets\": 10", app.Do("tap AID_ShipmentDetail_Edit"));
                // Element 8 opens the list of POD exception codes.
                screen = app.Do("tap 8");
                Assert.Contains("== CarrierShipmentPodExceptionCodesPage ==", screen);
                Assert.Contains("[4] label: Damaged", screen);
                // Element 3 chooses the code, and Continue shows "Damaged" as the shipment's POD
                // code.
                app.Do("tap 3");
                Assert.Contains("[AID_ShipmentDetail_PodCode] label: Damaged", app.Do("tap AID_POD_Continue"));
                // New received quantities are typed over the planned ones.
                Steps(app, "type AID_ShipmentDetail_Pallets 9", "type AID_ShipmentDetail_Pieces 85", "type AID_ShipmentDetail_Weight 7900");
                // After saving, a toast reports the update, Edit shows again and the entries
                // return to read-only (off).
                screen = app.Do("tap AID_AttachNav_Delete");
                Assert.Contains("* toast: Shipment quantities updated.", screen);
                Assert.Contains("[AID_ShipmentDetail_Edit] button: Edit", screen);
                Assert.Contains("[AID_ShipmentDetail_Weight] entry \"Weight\": 7900 (off)", screen);
                // Confirming the delivery sends them.
                Steps(app, "back", "tap AID_ConfirmDelivery_Confirm");
                // The quantities reach the server only when the delivery is confirmed. The stored
                // shipment holds them as strings.
                Assert.Contains("\"ReceivedPallets\":\"9\",\"ReceivedPieces\":\"85\",\"ReceivedWeight\":\"7900\"", ServersAnswer("shipment/shipmentDetail?shipmentID=SH-5006"));
            }
        }

        [Fact]
        public void K9_ProofProcessingNeedsAProofForTheStopAndEachShipment()
        {
            using (var app = FirstStopOfT2001())
            {
                // Proof processing is opened from the drop stop, stop 2.
                app.Do("tap AID_StopDetail_Next");
                Assert.Contains("== CarrierProofProcessingPage ==", app.Do("tap AID_StopDetail_ProofProcessing"));
                var photo = Photo();
                // Scanning shipment code SH-5006 leads to that shipment's attach flow. The photo
                // taken there is flagged as POD (switch on).
                Steps(app, "tap AID_Nav_QRScan", "scan SH-5006", "tap AID_QRPod_Attach", "photo " + photo);
                Assert.Contains("[AID_Attachments_POD] switch: on", app.Do("tap AID_Attach_Camera"));
                Steps(app, "back", "back");
                // A second photo is attached at stop level and is also flagged as POD.
                app.Do("tap AID_Attach_Button");
                app.Do("photo " + photo);
                Assert.Contains("[AID_Attachments_POD] switch: on", app.Do("tap AID_Attach_Camera"));
                // After this first upload, Complete still reports that POD documents have not been
                // uploaded. OK closes the alert, and one more photo is attached and uploaded.
                app.Do("tap AID_Attachments_Upload");
                Assert.Contains("The POD documents have not been uploaded", app.Do("tap AID_Complete_Button"));
                app.Do("answer OK");
                app.Do("tap AID_Attach_Button");
                app.Do("photo " + photo);
                app.Do("tap AID_Attach_Camera");
                var screen = app.Do("tap AID_Attachments_Upload");
                // The upload is listed under SH-5006 with uploader carrier1. The file name is
                // matched as IMG_digits_digits.jpg because generated names vary.
                Assert.Matches(@"label: SH-5006\n\[\d+\] row\n  \[\d+\] tappable\n    \[\d+\] label: IMG_\d+_\d+\.jpg\n    \[\d+\] label: carrier1\n", screen);
                // Once the upload is in, the attach button is no longer shown.
                Assert.DoesNotContain("AID_Attach_Button", screen);
                screen = app.Do("tap AID_Complete_Button");
                // Complete returns to the stop the flow began from, 2 of 3.
                Assert.Contains("== CarrierStopDetailsPage ==", screen);
                Assert.Contains("label: 2 / 3 Stops", screen);
            }
        }

        [Fact]
        public void K10_AttachPhotosToAStopAndToItsTrip()
        {
            using (var app = FirstStopOfT2001())
            {
                app.Do("tap AID_StopDetail_Attach");
                app.Do("photo " + Photo());
                var screen = app.Do("tap AID_Attach_Camera");
                Assert.Contains("== AttachmentsPage ==", screen);
                // At the first stop the entity code is 20011.
                Assert.Contains("[AID_Attachments_EntityCode] label: 20011", screen);
                screen = app.Do("tap AID_Attachments_Upload");
                Assert.Contains("== CarrierStopDetailsPage ==", screen);
                // Uploading returns to the stop page with a toast.
                Assert.Contains("* toast: Attachments uploaded", screen);

                // The attachments opened through the More menu gain one upload, and the heading
                // then counts 2.
                app.Do("tap " + Holder(app.Do("tap AID_Nav_More"), "Attachments"));
                screen = Steps(app, "tap AID_Nav_Add", "photo " + Photo(), "tap AID_Attach_Camera", "tap AID_Attachments_Upload");
                Assert.Contains("[AID_AttachHeading] label: Attachments: 2", screen);
                Steps(app, "back", "back");
                app.Do("tap " + Holder(app.Do("tap AID_Nav_More"), "Attachments"));
                screen = Steps(app, "tap AID_Nav_Add", "photo " + Photo(), "tap AID_Attach_Camera", "tap AID_Attachments_Upload");
                // Each row shows the file name, an unchecked box, and the uploader with an
                // M/D/YYYY date. Digits are matched, so the pattern holds on any day.
                Assert.Matches(@"label: IMG_\d+_\d+\.jpg\n  \[\d+\] checkbox: off\n  \[AID_TenderAttachmentSummary_Title\] label: carrier1, \d+/\d+/\d{4} ", screen);
                // The header's Select starts the selection; one of the trip's two attachments is deleted on the server.
                screen = Steps(app, "tap AID_Nav_Add", "photo " + Photo(), "tap AID_Attach_Camera", "tap AID_Attachments_Upload");
                // Two unchecked boxes mean two attachments are listed.
                Assert.Equal(2, Regex.Matches(screen, "checkbox: off").Count);
                // Select has to be tapped first. The first unchecked box found by IdOf is then
                // toggled, and the header button turns into Clear.
                screen = app.Do("toggle " + IdOf(app.Do("tap AID_Attachments_Select"), "checkbox: off"));
                Assert.Contains("[AID_Attachments_Select] label: Clear", screen);
                // Delete removes the checked attachment; reopening the list through More shows one
                // box left.
                Steps(app, "tap AID_AttachNav_Delete", "back");
                screen = app.Do("tap " + Holder(app.Do("tap AID_Nav_More"), "Attachments"));
                Assert.Single(Regex.Matches(screen, "checkbox: off"));
            }
        }

        [Fact]
        public void K14_CreateViewUpdateAndDeleteADockCommitment()
        {
            using (var app = FirstStopOfT2001())
            {
                // The SeedDate result is entered in yyyy-MM-dd and later checked as M/d/yyyy with
                // the invariant culture, so the expected text does not depend on the test
                // machine's culture.
                var day = ServerStandIn.SeedDate("2026-12-20");
                app.Do("tap AID_StopDetail_CreateDock");
                app.Do("pick AID_CreateDock_DatePicker " + day.ToString("yyyy-MM-dd"));
                app.Do("pick AID_CreateDock_TimePicker 10:00");
                // Find slots lists 10-minute slots per dock. The first row carries the named AID
                // id, and later rows have numeric ids.
                var screen = app.Do("tap AID_CreateDock_FindSlots_btn");
                Assert.Contains("== CarrierSelectDockCommitmentSlotPage ==", screen);
                Assert.Contains("[AID_SelectDockSlotPage_AvailableSlotValue] label: 07:00 - 07:10 (Chicago dock 1)", screen);
                // Chicago has two docks: the second 07:00 row is dock 2's, and says so.
                Assert.Contains("[23] label: 07:00 - 07:10 (Chicago dock 2)", screen);
                // Element 22 is tapped to choose dock 2's 07:00 slot, as the confirmation page
                // then shows.
                app.Do("tap 22");
                screen = app.Do("tap AID_SelectDockSlotPage_Confirm");
                Assert.Contains("== CarrierDockCommitmentConfirmationPage ==", screen);
                Assert.Contains("label: " + day.ToString("M/d/yyyy", CultureInfo.InvariantCulture) + "\n", screen);
                Assert.Contains("label: 07:00 - 07:10\n", screen);
                Assert.Contains("label: Chicago dock 2\n", screen);
                // Done goes back to the stop, which shows the commitment; it is viewed and moved to 12:00.
                screen = app.Do("tap " + IdOf(screen, "button: DONE"));
                // The stop then shows the dock code CHI-D2 on one line, with the date and 7:00 (no
                // leading zero) on the next.
                Assert.Contains("== CarrierStopDetailsPage ==", screen);
                Assert.Contains("[AID_StopDetail_Dock] label: CHI-D2\n[2] label: " + day.ToString("M/d/yyyy", CultureInfo.InvariantCulture) + " 7:00", screen);
                screen = app.Do("tap AID_StopDetail_ViewDock");
                // EDIT reuses the create page. Only the time changes, and the new slot is saved
                // with Update before DONE. The commitment then sits at dock 1 at 12:00.
                app.Do("tap " + IdOf(screen, "button: EDIT"));
                app.Do("pick AID_CreateDock_TimePicker 12:00");
                app.Do("tap AID_CreateDock_FindSlots_btn");
                screen = app.Do("tap " + IdOf(app.Do("tap AID_SelectDockSlotPage_Update"), "button: DONE"));
                Assert.Contains("[AID_StopDetail_Dock] label: CHI-D1\n[2] label: " + day.ToString("M/d/yyyy", CultureInfo.InvariantCulture) + " 12:00", screen);
                app.Do("tap AID_StopDetail_ViewDock");
                // Deleting from the view page asks for confirmation. The stop then offers Create
                // again and shows a toast.
                app.Do("tap AID_Nav_Delete");
                screen = app.Do("answer CONFIRM");
                Assert.Contains("[AID_StopDetail_CreateDock] button:", screen);
                Assert.Contains("* toast: Dock commitment deleted", screen);
            }
        }
    }
}
