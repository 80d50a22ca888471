/*
 * Signs driver1 in for each test and checks the home tabs, trip details, accepting and declining
 * offers, completed trips by month, and search. LogIn asserts the landing page right after the
 * inherited SignIn, so a failed sign-in stops the test at that point. Menu opens the hamburger
 * menu and taps the entry whose label matches. Elements whose ids are not fixed are found with
 * IdOf on the screen text and then tapped by that id.
 */
using System;
using System.IO;
using Xunit;

namespace TransApp.Tests
{
    /// <summary>
    /// The driver's jobs before duty (D1 home, D2 details, D3 accept, D4 decline, D27 completed trips,
    /// D30 search), driven as a user does through the host stand-in against the server stand-in.
    /// </summary>
    public class DriverHomeJobTests : JobTest
    {
        /// <summary>Registers the device and logs driver1 in: the driver's home follows.</summary>
        private HostProcess LogIn()
        {
            // The same account and password are used by every test in this class.
            var app = SignIn("driver1", "Drive#2026");
            Assert.Contains("== LandingPage ==", app.Screen);
            return app;
        }

        /// <summary>
        /// The menu screen must be read first, because the item's id is known only from it. IdOf
        /// finds the id beside the label, and the second tap opens that page.
        /// </summary>
        private static string Menu(HostProcess app, string item) => app.Do("tap " + IdOf(app.Do("tap AID_HamburgerMenu_Btn"), "label: " + item));

        [Fact]
        public void D1_HomeShowsTheAcceptedAndOfferedTabs()
        {
            using (var app = LogIn())
            {
                var accepted = app.Screen;
                // The accepted tab lists load 1003 first, with the stop label Gary (1), and Trip
                // 2001 second. Offered load 1001 must not appear here.
                Assert.Contains("[AID_Accepted1] label: Load 1003", accepted);
                Assert.Contains("label: Gary (1)", accepted);
                Assert.Contains("[AID_Accepted2] label: Trip 2001", accepted);
                Assert.DoesNotContain("1001", accepted);
                // The offered tab lists 1001 and 1002. Load 1003 is absent because it is already
                // accepted.
                var offered = app.Do("tap AID_Landing_Stack_Offered");
                Assert.Contains("[AID_Offered1] label: Load 1001", offered);
                Assert.Contains("[AID_Offered2] label: Load 1002", offered);
                Assert.DoesNotContain("1003", offered);
            }
        }

        [Fact]
        public void D2_DetailsOfAnOfferAndOfAnAcceptedLoad()
        {
            using (var app = LogIn())
            {
                app.Do("tap AID_Landing_Stack_Offered");
                var offer = app.Do("tap AID_Offered_Card1");
                Assert.Contains("== TripDetailPage ==", offer);
                Assert.Contains("[AID_TripDetail_LoadId] label: Load 1001", offer);
                Assert.Contains("label: Lakeside Paper Mill", offer);
                Assert.Contains("label: Harbor Foods DC", offer);
                // An offer's details show Accept and no Start duty. The accepted load checked
                // below shows the reverse.
                Assert.Contains("[AID_TripDetail_Accept]", offer);
                Assert.DoesNotContain("[AID_TripDetail_StartDuty]", offer);
                var map = app.Do("tap AID_TripDetail_RouteMap");
                Assert.Contains("[AID_RouteMap_LoadId] label: Load 1001", map);
                Assert.Contains("map: Origin | Destination", map);
                // The two backs leave the map and then the details, returning to the home tabs.
                app.Do("back");
                app.Do("back");
                app.Do("tap AID_Landing_Stack_Accepted");
                var accepted = app.Do("tap AID_Accepted_Card1");
                Assert.Contains("[AID_TripDetail_LoadId] label: Load 1003", accepted);
                Assert.Contains("label: Midwest Parts", accepted);
                Assert.Contains("[AID_TripDetail_StartDuty] button", accepted);
                Assert.DoesNotContain("[AID_TripDetail_Accept]", accepted);
            }
        }

        [Fact]
        public void D3_AcceptAnOffer()
        {
            using (var app = LogIn())
            {
                app.Do("tap AID_Landing_Stack_Offered");
                Assert.Contains("[AID_TripDetail_Accept] button: Accept tender", app.Do("tap AID_Offered_Card1"));
                var details = app.Do("tap AID_TripDetail_Accept");
                Assert.Contains("[AID_InfoBar] label: Assignment successfully accepted", details);
                Assert.DoesNotContain("[AID_TripDetail_Accept]", details);
                Assert.Contains("[AID_TripDetail_StartDuty] button", details);
                Assert.Contains("[AID_PageTitle] label: Accepted load", details);
                // Back from the accepted details, 1001 has left the offered tab, so Card1 now
                // holds 1002, which the next steps accept as well.
                Assert.DoesNotContain("1001", app.Do("back"));
                Steps(app, "tap AID_Offered_Card1", "tap AID_TripDetail_Accept");
                // With both offers accepted, the offered tab shows its empty label.
                Assert.Contains("[AID_NoAssignments] label: No offered assignments", app.Do("back"));
                var accepted = app.Do("tap AID_Landing_Stack_Accepted");
                Assert.Contains("label: Load 1001", accepted);
                Assert.Contains("label: Load 1003", accepted);
            }
        }

        [Fact]
        public void D4_DeclineAnOfferWithAReason()
        {
            using (var app = LogIn())
            {
                app.Do("tap AID_Landing_Stack_Offered");
                app.Do("tap AID_Offered_Card2");
                var decline = app.Do("tap AID_TripDetail_Decline");
                Assert.Contains("== DeclineAssignmentPage ==", decline);
                Assert.Contains("[AID_Decline_LoadId] label: Load 1002", decline);
                Assert.Contains("label: Not enough driving hours", decline);
                // The reason's id is found by its label on the decline page and tapped before
                // Submit.
                app.Do("tap " + IdOf(decline, "label: Equipment not available"));
                var home = app.Do("tap AID_Decline_Submit");
                Assert.Contains("== LandingPage ==", home);
                Assert.Contains("label: Load 1001", home);
                Assert.DoesNotContain("1002", home);
                // Declined load 1002 appears in neither tab.
                Assert.DoesNotContain("1002", app.Do("tap AID_Landing_Stack_Accepted"));
            }
        }

        [Fact]
        public void D27_CompletedTripsByMonth()
        {
            using (var app = LogIn())
            {
                // arrived is the seed date for load 1005. The month before it must list no
                // completed trips.
                var arrived = ServerStandIn.SeedDate("2026-12-02");
                Assert.Contains("== CompletedTripsPage ==", Menu(app, "Completed trips"));
                var before = PickMonth(app, "AID_Month", "AID_Year", arrived.AddMonths(-1));
                Assert.Contains("label: No completed trips", before);
                Assert.DoesNotContain("1005", before);
                // The page offers this year and the two before: Load 1005, completed 11 days before the seed's day, falls in
                // a later year only when the seed's day is set weeks before today.
                if (arrived.Year > DateTime.Today.Year)
                {
                    // The test then ends here without checking the trip's own month.
                    return;
                }
                var month = PickMonth(app, "AID_Month", "AID_Year", arrived);
                // A count of 1 means load 1005 is the month's only completed trip. Its details
                // show Dropped and offer neither Start duty nor Accept.
                Assert.Contains("[AID_AssignmentsCount] label: 1", month);
                var details = app.Do("tap " + IdOf(month, "label: Load 1005"));
                Assert.Contains("[AID_TripDetail_LoadId] label: Load 1005", details);
                Assert.Contains("label: Dropped", details);
                Assert.DoesNotContain("[AID_TripDetail_StartDuty]", details);
                Assert.DoesNotContain("[AID_TripDetail_Accept]", details);
            }
        }

        [Fact]
        public void D30_SearchByLoadAndByTrip()
        {
            using (var app = LogIn())
            {
                Assert.Contains("== DriverBasicSearchPage ==", Menu(app, "Search"));
                // Too short a text is refused with an alert; Search stays on.
                app.Do("type AID_Search_Text 10");
                Assert.Contains("Please provide minimum 3 characters", app.Do("tap AID_Search_Go"));
                Steps(app, "answer OK", "type AID_Search_Text 100");
                // Search by has not been changed yet. With 100, the results list loads 1001, 1003
                // and 1005 but not Trip 2001.
                var loads = app.Do("tap AID_Search_Go");
                Assert.Contains("label: Load 1001", loads);
                Assert.Contains("label: Load 1003", loads);
                Assert.Contains("[AID_Driver4] label: Load 1005", loads);
                Assert.DoesNotContain("2001", loads);
                app.Do("tap AID_Search_SearchBy");
                // Switching the search to trips makes 200 find Trip 2001 and no load.
                app.Do("tap AID_Search_ByTrip");
                app.Do("type AID_Search_Text 200");
                var trips = app.Do("tap AID_Search_Go");
                Assert.Contains("[AID_Driver1] label: Trip 2001", trips);
                Assert.DoesNotContain("Load 100", trips);
                var details = app.Do("tap AID_Driver_Card1");
                Assert.Contains("[AID_TripDetail_LoadId] label: Trip 2001", details);
                Assert.Contains("label: Corner Stores Peoria", details);
                // Back with the back button: the next result opens too.
                Assert.Contains("[AID_Driver1] label: Trip 2001", app.Do("back"));
                app.Do("tap AID_Search_SearchBy");
                app.Do("tap AID_Search_ByReference");
                app.Do("type AID_Search_Text PO-7790");
                app.Do("tap AID_Search_Go");
                // The search by reference for PO-7790 is expected to return load 1003 as its first
                // card.
                Assert.Contains("[AID_TripDetail_LoadId] label: Load 1003", app.Do("tap AID_Driver_Card1"));
            }
        }
    }
}
