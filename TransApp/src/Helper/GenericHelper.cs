using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.DataManager.LocalDB.Tables;
using TransApp.Localization;
using TransApp.Model;
using Xamarin.Forms;

namespace TransApp.Helper
{
    /// <summary>
    /// Shared helpers: text comparisons, labels built from the language pack, colours, and small
    /// view and list utilities.
    /// </summary>
    public static partial class GenericHelper
    {
        /// <summary>
        /// Equal texts, ignoring case ("TRUE" equals "true"); null equals only null.
        /// </summary>
        public static bool AreEqual(this string first, string second)
        {
            return string.Equals(first, second, StringComparison.OrdinalIgnoreCase);
        }

        public static bool AreNotEqual(this string first, string second)
        {
            return !AreEqual(first, second);
        }

        /// <summary>
        /// Sends the exception, with the given properties, to the crash and error log.
        /// </summary>
        public static void LogExceptionInAppCenter(this Exception exception, IDictionary<string, string> properties = null)
        {
            IocHelper.Resolve<IAnalyticsFactory>()?.LogException(exception, properties);
        }

        /// <summary>
        /// "Load" or "Trip" in the user's language; any other entity type as it is.
        /// </summary>
        public static string HandleTranslationToLoadType(string loadType)
        {
            if (AreEqual(loadType, "Load") || AreEqual(loadType, "Trip"))
            {
                return TransportResource.Rx(AreEqual(loadType, "Load") ? "Load" : "Trip");
            }
            return loadType ?? string.Empty;
        }

        /// <summary>
        /// The on-duty page title, e.g. "On Duty - Load L100".
        /// </summary>
        public static string GetOnDutyPageTitle(string entityType, string entityId)
        {
            return TransportResource.Rx("OnDuty_Title") + " - " + HandleTranslationToLoadType(entityType) + " " + entityId;
        }

        /// <summary>
        /// The span from start to end as "1 Hour 30 Minutes" (whole hours, then the minutes left).
        /// </summary>
        public static string GetDurationFromDateTimes(DateTime start, DateTime end)
        {
            var duration = end - start;
            return (int)duration.TotalHours + " " + TransportResource.Rx("Hour") + " " + duration.Minutes + " " + TransportResource.Rx("Minutes");
        }

        /// <summary>
        /// The operational status in the user's language (its key has underscores for spaces); the
        /// status as it is when the language pack lacks it, empty when there is none.
        /// </summary>
        public static string GetTranslatedOperationalStatus(string status)
        {
            if (string.IsNullOrWhiteSpace(status))
            {
                return string.Empty;
            }
            return TransportResource.GetResource(status.Trim().Replace(' ', '_')) ?? status;
        }

        /// <summary>
        /// The initials shown in place of a driver's picture: first letters of the first and last
        /// names, upper case ("john r smith" gives "JS"); empty without a name.
        /// </summary>
        public static string GetDriverImageText(string driverName)
        {
            var names = (driverName ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (names.Length == 0)
            {
                return string.Empty;
            }
            var initials = names.Length == 1 ? names[0].Substring(0, 1) : names[0].Substring(0, 1) + names[names.Length - 1].Substring(0, 1);
            return initials.ToUpperInvariant();
        }

        /// <summary>
        /// The shipment quantities that go into a stop's POD request: never null, rows without a
        /// shipment left out.
        /// </summary>
        public static List<ShipmentQuantitiesTable> GetStopShipmentsList(List<ShipmentQuantitiesTable> shipments)
        {
            return shipments?.Where(s => !string.IsNullOrEmpty(s?.ShipmentId)).ToList() ?? new List<ShipmentQuantitiesTable>();
        }

        /// <summary>
        /// The value under key converted to T; default when the key is missing.
        /// </summary>
        public static T GetValueByKey<T>(Dictionary<string, string> values, string key)
        {
            if (values == null || key == null || !values.TryGetValue(key, out var value) || value == null)
            {
                return default(T);
            }
            return (T)Convert.ChangeType(value, typeof(T));
        }

        /// <summary>
        /// A hamburger-menu item for a web page of the registration configuration; its text is the
        /// page's name, which the menu tap looks up among the page's values.
        /// </summary>
        public static HamburgerMenuItemModel CreateCustomWebPageMenuItem(Dictionary<string, string> page)
        {
            var pageName = GetValueByKey<string>(page, "pageName");
            return new HamburgerMenuItemModel
            {
                ImageSource = ImageConstants.TermsAndConditionsIcon,
                MenuItem = pageName,
                AutomationID = "AID_" + pageName?.Replace(" ", "_")
            };
        }

        /// <summary>
        /// "#AARRGGBB", as bindings to colour properties take it.
        /// </summary>
        public static string GetHexString(Color color)
        {
            return color.ToHex();
        }

        /// <summary>
        /// "#RRGGBB".
        /// </summary>
        public static string GetHexStringWithoutAlpha(Color color)
        {
            var hex = color.ToHex();
            return "#" + hex.Substring(hex.Length - 6);
        }

        /// <summary>
        /// Position of the page in the navigation stack; -1 when it is not there.
        /// </summary>
        public static int IndexOf(IReadOnlyList<Page> stack, Page page)
        {
            for (int i = 0; i < stack.Count; i++)
            {
                if (stack[i] == page)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// All bytes of the stream from its start; null for no stream.
        /// </summary>
        public static byte[] ReadStreamAndGiveByteArray(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        /// <summary>
        /// Shrinks the tapped icon briefly and restores it, as feedback for the tap.
        /// </summary>
        public static void AnimateIconInResponseToClick(object sender)
        {
            if (sender is View icon)
            {
                _ = PulseAsync(icon);
            }
        }

        static async Task PulseAsync(View icon)
        {
            await icon.ScaleTo(0.8, 80);
            await icon.ScaleTo(1, 80);
        }
    }
}
