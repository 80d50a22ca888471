using System.Linq;
using System.Threading.Tasks;
using TransApp.DataManager.LocalDB.Tables;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Utility;

namespace TransApp.Helper
{
    /// <summary>
    /// The helpers over the app's state (App, Config) and its models.
    /// </summary>
    public static partial class GenericHelper
    {
        /// <summary>
        /// The current load or trip as a label, e.g. "Trip T200".
        /// </summary>
        public static string GetCurrentLoadLabel()
        {
            return HandleTranslationToLoadType(Config.CurrentLoadType) + " " + Config.CurrentLoadOrTripId;
        }

        /// <summary>
        /// The stop type's initial shown on stop cards: P, D or PD (DropPick too); empty for others.
        /// </summary>
        public static string GetStopTypeInitial(string stopType)
        {
            if (AreEqual(stopType, "Pick"))
            {
                return Config.P;
            }
            if (AreEqual(stopType, "Drop"))
            {
                return Config.D;
            }
            if (AreEqual(stopType, "PickDrop") || AreEqual(stopType, "PICK_AND_DROP") || AreEqual(stopType, "DropPick"))
            {
                return Config.PD;
            }
            return string.Empty;
        }

        /// <summary>
        /// The stop type in the user's language, as Stop.TranslatedStopType gives it.
        /// </summary>
        public static string GetTranslatedStopType(string stopType)
        {
            return new Stop { StopType = stopType }.TranslatedStopType;
        }

        /// <summary>
        /// The stop's place as "City, State, Country", leaving out the parts it lacks.
        /// </summary>
        public static string GetLocationLabel(Stop stop)
        {
            var parts = new[] { stop?.StopCity, stop?.StopState, stop?.StopCountry };
            return string.Join(", ", parts.Where(part => !string.IsNullOrWhiteSpace(part)));
        }

        /// <summary>
        /// The date by which a tender must be answered, as the device shows dates; empty without one.
        /// </summary>
        public static string GetConvertedTenderResponseByDate(string date)
        {
            return string.IsNullOrEmpty(date) ? string.Empty : Utils.ConvertDateTime(date);
        }

        /// <summary>
        /// Turns the partially completed assignment workflow on (the driver returns to skipped
        /// stops, and may add POD documents off the stop) or off.
        /// </summary>
        public static void EnableOrDisable_PartiallyCompletedAssignment_Flags(bool enable)
        {
            App.IsPartiallyCompletedWorkFlow = enable;
            App.IsPODVisibleAndEnabledExplicitly = enable;
        }

        /// <summary>
        /// The driver's role on the assignment: relay driver of a team, team driver, or neither.
        /// </summary>
        public static void SetTeamAndRelay_WorkflowRelated_Flags(Entity entity)
        {
            App.IsRelayDriver = entity?.TeamDriver == true && entity.RelayDriver;
            App.IsTeamDriver = entity?.TeamDriver == true && !entity.RelayDriver;
        }

        /// <summary>
        /// Forgets the signed-in user: tokens and user settings, the on-duty state, and the rows
        /// of the local tables. Navigation is left to the caller.
        /// </summary>
        public static async Task ClearAllAppData_And_LogOutTheUser()
        {
            foreach (var key in new[] { "UserName", "AccessToken", "RefreshToken", "ExpiresIn", "UserType" })
            {
                App.SharedPreferences?.RemoveKeyFromPrefs(key);
                App.SharedPreferences?.RemoveKeyFromPrefs(key, true);
            }
            foreach (var key in new[] { "OnDutyEntityModelOffline", "OndutyAssignmentOffline", "ShipmentExceptionCodes" })
            {
                App.SharedPreferences?.RemoveKeyFromSecureStorage(key);
            }
            App.ActivityLogLocalDataModel = null;
            App.UserPersonaData = null;
            App.AccessToken = App.RefreshToken = null;
            App.IsDriverOnDuty = false;
            App.OnDutyLoad = null;
            App.OnDutyAssignmentDetails = null;
            Config.LoggedInUserName = null;
            Config.OnDutyStop = null;
            Config.OnDutyLoadOrTripId = string.Empty;
            Base.BaseViewModel.DriverActivityCodes = null;
            if (App.isFetchingLocation)
            {
                App.StopLocationServices();
            }
            if (App.DbService != null)
            {
                await App.DbService.DeleteAllAsync<OfflineTransactionTable>();
                await App.DbService.DeleteAllAsync<TaskStatusTable>();
                await App.DbService.DeleteAllAsync<ShipmentQuantitiesTable>();
                await App.DbService.DeleteAllAsync<AttachmentsTable>();
                await App.DbService.DeleteAllAsync<CurrentStopTable>();
                await App.DbService.DeleteAllAsync<CompletedStopTable>();
                await App.DbService.DeleteAllAsync<UpcomingStopTable>();
                await App.DbService.DeleteAllAsync<SkippedStopTable>();
                await App.DbService.DeleteAllAsync<PendingStopTable>();
                await App.DbService.DeleteAllAsync<UnprocessedStopTable>();
                await App.DbService.DeleteAllAsync<OndutyEntityTable>();
                await App.DbService.DeleteAllAsync<TelemetryTable>();
            }
        }
    }
}
