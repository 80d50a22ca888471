using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace TransApp.Tests
{
    /// <summary>
    /// The employee's jobs (E1 execution tab, K2 monthly schedule, K3 details, K4 accept, K5 decline) and C8 (screen
    /// analytics) driven as employee1, through the host stand-in against the server stand-in.
    /// </summary>
    public class EmployeeJobTests : JobTest
    {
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
                var lines = File.ReadAllLines(Path.Combine(_device, "files", "analytics.log")).Select(l => l.Split('\t')[1] + " " + l.Split('\t')[2]);
                Assert.Equal(new[] { "screen LoginPage", "session 1.0.0", "screen EmployeeLandingPage", "screen EmployeeLoadDetailsPage" }, lines);
            }
        }

        [Fact]
        public void K3_PlannedTripDetailsListItsStops()
        {
            using (var app = LogIn())
            {
                var screen = app.Do("tap AID_Landing_Stack_Accepted");
                screen = app.Do("tap " + Holder(screen, "Trip 2001"));
                Assert.Contains("== EmployeeTripDetailsPage ==", screen);
                Assert.Contains("[AID_PageTitle] label: Trip details", screen);
                Assert.Contains("[AID_LoadDetail_LoadId] label: 2001", screen);
                Assert.Contains("[AID_StopName2] label: Corner Stores Peoria", screen);
            }
        }

        [Fact]
        public void K4_AcceptPlannedLoadShowsItAccepted()
        {
            using (var app = LogIn())
            {
                var screen = app.Do("tap AID_Landing_Stack_Accepted");
                app.Do("tap " + Holder(screen, "Load 1002"));
                app.Do("tap AID_Load1002_Accept");
                screen = app.Do("tap AID_TenderAccept_Submit");
                Assert.Contains("== EmployeeLoadDetailsPage ==", screen);
                Assert.Contains("[AID_Load1002_Status] label: TenderAccepted", screen);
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
                Assert.Contains("== EmployeeDeclineTenderPage ==", app.Do("tap AID_Load1006_Decline"));
                app.Do("tap AID_Description_1");
                app.Do("type AID_Comments No trucks");
                screen = app.Do("tap AID_DeclineTender_Accept");
                Assert.Contains("== EmployeeLoadDetailsPage ==", screen);
                Assert.Contains("[AID_Load1006_Status] label: TenderRejected", screen);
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
                Assert.Contains("No monthly offers tendered", app.Do("pick AID_MonthPicker Nov month"));
                screen = app.Do("pick AID_MonthPicker Dec month");
                Assert.Contains("label: Trip 2002", screen);
                screen = app.Do("tap " + Holder(screen, "Load 1005"));
                Assert.Contains("== EmployeeLoadDetailsPage ==", screen);
                Assert.Contains("label: Home Outlet", screen);
            }
        }
    }
}
