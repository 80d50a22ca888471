using System;
using System.IO;
using Xunit;

namespace TransApp.Tests
{
    /// <summary>
    /// The first jobs (C1 register, C2 log in) driven as a user does, through the host stand-in against the
    /// server stand-in, from the program's start.
    /// </summary>
    public class StartJobTests : JobTest
    {
        /// <summary>
        /// Each call starts a new process on the same device folder, so it sees whatever earlier
        /// starts in this test stored.
        /// </summary>
        private HostProcess Start() => new HostProcess(_server.Url, _device);

        /// <summary>
        /// Leaves the app on the login page.
        /// </summary>
        private HostProcess Register()
        {
            var app = Start();
            app.Do("type 2 TRANSDEMO");
            app.Do("tap 3");
            return app;
        }

        /// <summary>
        /// Returns the screen after the login tap so callers can check where it led.
        /// </summary>
        private static string LogIn(HostProcess app, string user, string password)
        {
            app.Do("type txtUsername " + user);
            app.Do("type txtPassword " + password);
            return app.Do("tap btnLogin");
        }

        [Fact]
        public void C1_RegisterDevice()
        {
            using (var app = Start())
            {
                Assert.Contains("== Registration ==", app.Screen);
                app.Do("type 2 NOSUCHKEY");
                var screen = app.Do("tap 3");
                // An unknown key keeps the registration page and shows an error.
                Assert.Contains("== Registration ==", screen);
                Assert.Contains("This customer key does not exist.", screen);
                app.Do("type 2 TRANSDEMO");
                Assert.Contains("== LoginPage ==", app.Do("tap 3"));
            }
            // A restart with the same folder skips registration and opens the login page.
            using (var again = Start())
            {
                Assert.Contains("== LoginPage ==", again.Screen);
                Assert.Contains("button: Log in", again.Screen);
            }
        }

        [Fact]
        public void C2_LogInLandsOnTheDriversHome()
        {
            using (var app = Register())
            {
                // Tapping login with both fields empty asks for the user name.
                Assert.Contains("Enter your user name", app.Do("tap btnLogin"));
                Assert.Contains("== alert: Invalid user name or password ==", LogIn(app, "driver1", "wrong"));
                // Dismisses the alert before the next attempt.
                app.Do("answer OK");
                var screen = LogIn(app, "driver1", "Drive#2026");
                Assert.Contains("== LandingPage ==", screen);
                Assert.Contains("Load 1003", screen);
            }
            // The sign-in persists, so a restart lands straight on the home page.
            using (var again = Start())
            {
                Assert.Contains("== LandingPage ==", again.Screen);
            }
        }

        [Fact]
        public void C2_CarrierLandsOnTheCarrierHome()
        {
            using (var app = Register())
            {
                Assert.Contains("== CarrierLandingPage ==", LogIn(app, "carrier1", "Carry#2026"));
            }
        }

        [Fact]
        public void C2_EmployeeLandsOnTheEmployeeHome()
        {
            using (var app = Register())
            {
                Assert.Contains("== EmployeeLandingPage ==", LogIn(app, "employee1", "Staff#2026"));
            }
        }
    }
}
