/*
 * Drives the journeys every persona shares, plus the driver's profile and settings, through
 * HostProcess commands and the screen text they return. Register enters a customer key, and that
 * key decides which login page follows: the ordinary one, an SSO page, or the one used for
 * notification and push tests. LogIn fills the username and password and returns the next screen.
 * Menu opens the hamburger menu and taps an item found by Id. C6 also reads the server's output
 * lines with _server.NextLine to check device registration and push receipts.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace TransApp.Tests
{
    /// <summary>
    /// The jobs every persona has (C3 SSO sign-in, C4 log out and change of customer key, C5 notifications,
    /// C6 push notifications, C7 web pages) and the driver's profile and settings (D28, D29), driven as a user
    /// does through the host stand-in against the server stand-in.
    /// </summary>
    public class CommonJobTests : JobTest
    {
        /// <summary>
        /// Returns on whatever login page the key leads to; callers assert which one.
        /// </summary>
        private HostProcess Register(string customerKey)
        {
            var app = new HostProcess(_server.Url, _device);
            app.Do("type 2 " + customerKey);
            app.Do("tap 3");
            return app;
        }

        /// <summary>
        /// Returns the screen that follows the login tap, so callers can check where it led.
        /// </summary>
        private static string LogIn(HostProcess app, string user, string password)
        {
            app.Do("type txtUsername " + user);
            app.Do("type txtPassword " + password);
            return app.Do("tap btnLogin");
        }

        private HostProcess DriverHome()
        {
            var app = Register("TRANSDEMO");
            Assert.Contains("== LandingPage ==", LogIn(app, "driver1", "Drive#2026"));
            return app;
        }

        /// <summary>The id of the element shown with this text.</summary>
        private static string Id(string screen, string text)
        {
            // Matches "[id] kind...: text" where text runs to the end of the line, so text has to
            // be the whole value. For example, "[AID_X] button: Logout\n" gives AID_X. The text is
            // escaped, and the first matching line wins.
            var match = Regex.Match(screen, @"\[(\w+)\] [^\n]*: " + Regex.Escape(text) + @"\r?\n");
            // On a miss the failure message carries the whole screen, to show what was there
            // instead.
            Assert.True(match.Success, text + " is not on the screen:\n" + screen);
            return match.Groups[1].Value;
        }

        /// <summary>Opens the hamburger menu and taps the item.</summary>
        private static string Menu(HostProcess app, string item) => app.Do("tap " + Id(app.Do("tap AID_HamburgerMenu_Btn"), item));

        /// <summary>
        /// On the identity provider's page, elements 1 and 2 are the user and password fields and 3
        /// signs in; the user is always driver1.
        /// </summary>
        private static string SsoSignIn(HostProcess app, string password)
        {
            app.Do("type 1 driver1");
            app.Do("type 2 " + password);
            return app.Do("tap 3");
        }

        [Fact]
        public void C3_SsoSignInAtTheIdentityProvider()
        {
            using (var app = Register("TRANSSSO"))
            {
                Assert.Contains("== SSOLoginPage ==", app.Screen);
                Assert.Contains("== Sign in ==", app.Do("tap btnSSOLogin"));
                // A wrong password shows "Invalid Credentials" and leaves the form for a second
                // try. The right one then lands on the driver home.
                Assert.Contains("Invalid Credentials", SsoSignIn(app, "wrong"));
                var screen = SsoSignIn(app, "Drive#2026");
                Assert.Contains("== LandingPage ==", screen);
                Assert.Contains("Load 1003", screen);
            }
        }

        [Fact]
        public void C4_LogOutThenChangeTheCustomerKey()
        {
            using (var app = DriverHome())
            {
                // Logging out returns to the login page. After logging in again, "Change customer
                // key" reopens registration, where the SSO key switches the login page.
                Assert.Contains("== LoginPage ==", Menu(app, "Logout"));
                Assert.Contains("== LandingPage ==", LogIn(app, "driver1", "Drive#2026"));
                Assert.Contains("== Registration ==", Menu(app, "Change customer key"));
                app.Do("type 2 TRANSSSO");
                Assert.Contains("== SSOLoginPage ==", app.Do("tap 3"));
            }
        }

        [Fact]
        public void C5_NotificationsListAndRead()
        {
            using (var app = Register("TRANSPUSH"))
            {
                var home = LogIn(app, "carrier1", "Carry#2026");
                // The bell is found by its shape: a tappable whose label child shows the unread
                // count 2, with an optional image line between them. Its id is group 1.
                var bell = Regex.Match(home, @"\[(\w+)\] tappable\r?\n(?: +\[\w+\] image: .*\n)? +\[\w+\] label: 2\r?\n");
                Assert.True(bell.Success, home);
                var list = app.Do("tap " + bell.Groups[1].Value);
                Assert.Contains("== NotificationsPage ==", list);
                Assert.Contains("Trip 2002 is tendered to Northwind Haulage.", list);
                // Tapping a notification opens that load's details, where the accept button shows.
                Assert.Contains("[AID_Load1006_Accept] button", app.Do("tap " + Id(list, "Load 1006 is tendered to Northwind Haulage.")));
                app.Do("back");
                // Two backs return to the home, where the count has dropped to 1 after one
                // notification was read.
                Assert.Matches(@"\] tappable\r?\n(?: +\[\w+\] image: .*\n)? +\[\w+\] label: 1\r?\n", app.Do("back"));
            }
        }

        [Fact]
        public void C6_PushRegistersTheDeviceAndATapOpensItsLoadOrTrip()
        {
            using (var app = Register("TRANSPUSH"))
            {
                Assert.Contains("== CarrierLandingPage ==", LogIn(app, "carrier1", "Carry#2026"));
                // NextLine waits for a server line containing the given text. Sign-in registers
                // this device for carrier1 with a host name and the gcm platform.
                Assert.Matches(@"^Device registered for carrier1: host-\w+ \(gcm\)$", _server.NextLine("Device registered"));
                // A push command carries an id, a JSON payload, and the title and body split by "
                // | ". The screen shows it as "* push id: title - body".
                var screen = app.Do("push 3 {\"loadId\":\"1006\"} Tender | Load 1006 is tendered to Northwind Haulage.");
                Assert.Contains("* push 3: Tender - Load 1006 is tendered to Northwind Haulage.", screen);
                Assert.StartsWith("Push message 3 deliveredAt 20", _server.NextLine("Push message"));
                Assert.Contains("[AID_Load1006_Accept] button", app.Do("tappush 3"));
                Assert.StartsWith("Push message 3 readAt 20", _server.NextLine("Push message"));
                app.Do("back");
                // A tripId payload opens that trip's details instead of a load's.
                app.Do("push 5 {\"tripId\":\"2002\"} Tender | Trip 2002 is tendered to Northwind Haulage.");
                Assert.Contains("[AID_LoadDetail_LoadId] label: 2002", app.Do("tappush 5"));
                // The next user's sign-in registers the device under that user.
                app.Do("back");
                Assert.Contains("== LoginPage ==", Menu(app, "Logout"));
                Assert.Contains("== LandingPage ==", LogIn(app, "driver1", "Drive#2026"));
                // NextLine gets a larger wait argument here, because registration follows a fresh
                // sign-in.
                Assert.Matches(@"^Device registered for driver1: host-\w+ \(gcm\)$", _server.NextLine("Device registered", 10000));
            }
        }

        [Fact]
        public void C7_WebPagesTermsAndHelp()
        {
            using (var app = DriverHome())
            {
                var page = Menu(app, "Safety rules");
                // Menu web pages open under the server's URL, and no busy indicator is left on the
                // page.
                Assert.Contains("web: " + _server.Url + "pages/safety", page);
                Assert.DoesNotContain("] busy", page);
                app.Do("back");
                Assert.Contains("web: " + _server.Url + "pages/terms", Menu(app, "Terms and conditions"));
                app.Do("back");
                Assert.Contains("web: " + _server.Url + "pages/help", Menu(app, "Help"));
            }
        }

        [Fact]
        public void D28_UserProfileEditAndPhoto()
        {
            var photo = Path.GetTempFileName();
            // Writes the bytes of a base64 literal to a temp file, which is then given to the
            // camera as the profile photo.
            File.WriteAllBytes(photo, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
            using (var app = DriverHome())
            {
                var profile = Menu(app, "User profile");
                // Before editing, the phone entry is read-only (off).
                Assert.Contains("[AID_Profile_Phone] entry \"\": +1 555 0101 (off)", profile);
                app.Do("tap AID_Profile_EditContact");
                app.Do("type AID_Profile_Phone +1 555 0199");
                app.Do("tap AID_Profile_ChangePhoto");
                app.Do("photo " + photo);
                app.Do("tap AID_Profile_Camera");
                app.Do("back");
                profile = Menu(app, "User profile");
                Assert.Contains("[AID_Profile_Phone] entry \"\": +1 555 0199", profile);
                // After a photo is taken, the profile image is loaded from a stream.
                Assert.Contains("[AID_Profile_Pic] image: StreamImageSource", profile);
                // The QR code opens an overlay that its close button removes again.
                Assert.Contains("[AID_Profile_QRClose]", app.Do("tap AID_Profile_QRCode"));
                Assert.DoesNotContain("[AID_Profile_QRClose]", app.Do("tap AID_Profile_QRClose"));
            }
            File.Delete(photo);
        }

        [Fact]
        public void D29_SettingsAutoGeoLocation()
        {
            using (var app = DriverHome())
            {
                var settings = Menu(app, "Settings");
                // Auto geo-location starts off, with an interval of 15. Toggling it turns it on,
                // and reopening Settings shows it kept.
                Assert.Contains("[AID_Settings_GeoLocation] switch: off", settings);
                Assert.Contains("[AID_Settings_Interval] label: 15", settings);
                Assert.Contains("switch: on", app.Do("toggle AID_Settings_GeoLocation"));
                // Opening location settings shows the host opening a package.
                Assert.Contains("* opens package:", app.Do("tap AID_Settings_OpenLocationSettings"));
                app.Do("back");
                Assert.Contains("[AID_Settings_GeoLocation] switch: on", Menu(app, "Settings"));
            }
        }
    }
}
