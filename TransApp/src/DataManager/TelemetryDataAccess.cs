/*
 * InsertTelemetry stores each position in TelemetryTable with a round-trip ("o") timestamp string.
 * PostTelemetry later reads every stored row, parses those strings back, and sends the rows in
 * time order. It stops at the first failure, so the unsent rows stay in the table for the next
 * call. Sending also reads App.OnDutyLoad and App.UserPersonaData, and writes two timestamps to
 * App.SharedPreferences.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Analytics;
using TransApp.DataManager.Interfaces;
using TransApp.DataManager.LocalDB.Tables;
using Xamarin.Essentials;

namespace TransApp.DataManager
{
    /// <summary>
    /// The on-duty driver's positions: kept in TelemetryTable, and each sent with Config.PostTelemetryData
    /// (based at the transport API). A sent position moves the upload timestamps on and is cleared.
    /// </summary>
    public class TelemetryDataAccess : ITelemetryDataAccess
    {
        private readonly IAnalyticsFactory _logWriter;

        public TelemetryDataAccess(IAnalyticsFactory logWriter)
        {
            _logWriter = logWriter;
        }

        public async Task InsertTelemetry(double latitude, double longitude, DateTimeOffset timestamp)
        {
            // The invariant "o" format keeps the full precision and the UTC offset, so
            // DateTimeOffset.Parse in PostTelemetry recovers the same instant.
            await App.DbService.InsertAsync(new TelemetryTable
            {
                Latitude = latitude,
                Longitude = longitude,
                Timestamp = timestamp.ToString("o", CultureInfo.InvariantCulture)
            });
        }

        public async Task DeleteAllData()
        {
            await App.DbService.DeleteAllAsync<TelemetryTable>();
        }

        public async Task<IList<TelemetryTable>> GetAllData()
        {
            return await App.DbService.GetAllAsync<TelemetryTable>();
        }

        public async Task PostTelemetry(Location location)
        {
            try
            {
                // Returns quietly, with no alert, when offline or when no location is given.
                if (!App.IsConnected || location == null)
                {
                    return;
                }

                var onDuty = App.OnDutyLoad;
                // Each kept position goes in its own call, oldest first; a sent one is cleared.
                var kept = (await GetAllData()).Select(r => (row: r, time: DateTimeOffset.Parse(r.Timestamp, CultureInfo.InvariantCulture)));
                foreach (var (row, time) in kept.OrderBy(k => k.time))
                {
                    // The device knows no vehicle of its own, so Vehicle stays empty.
                    var url = string.Format(CultureInfo.InvariantCulture, Config.PostTelemetryData, App.URL,
                        onDuty?.EntityType, onDuty?.EntityID, Uri.EscapeDataString(App.UserPersonaData?.CarrierDescription ?? string.Empty),
                        string.Empty, App.UserPersonaData?.EntityCode, row.Latitude, row.Longitude,
                        Uri.EscapeDataString(time.ToString("o", CultureInfo.InvariantCulture)));
                    var response = await App.APIManager.PostDataObjectAndGetHTTPResnponseAsync<object>(null, url);
                    // A null response counts as a failure. Ending here keeps every later row, and
                    // the oldest-first order, for the next call.
                    if (response?.IsSuccessStatusCode != true)
                    {
                        return;
                    }
                    // Both keys get the same value, written with the current culture's default
                    // format rather than the "o" form used in the table.
                    App.SharedPreferences.Set(Config.LastUploadedTimestamp, time.ToString(), false);
                    App.SharedPreferences.Set(Config.LastSuccessfulUploadedTimestamp, time.ToString(), false);
                    // The row is deleted only after the upload succeeded and the timestamps were
                    // written. If the delete throws, the row is sent again on the next run.
                    await App.DbService.DeleteAsync(row);
                }
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
        }
    }
}
