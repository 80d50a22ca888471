/*
 * Telemetry store: insert a point with latitude, longitude and timestamp, read all rows as
 * TelemetryTable, delete every row, and post a Location.
 */
using System;
using System.Collections.Generic;
using TransApp.DataManager.LocalDB.Tables;
using Xamarin.Essentials;
using Xamarin.Forms.Maps;
using System.Threading.Tasks;


namespace TransApp.DataManager.Interfaces
{
    public interface ITelemetryDataAccess
    {
        Task InsertTelemetry(double latitude, double longitude,DateTimeOffset timestamp);
        Task DeleteAllData();
        Task<IList<TelemetryTable>> GetAllData();
        Task PostTelemetry(Location location);
    }
}
