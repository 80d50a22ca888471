/*
 * Collects the device location while the driver is on duty with a load, stores each fix through
 * ITelemetryDataAccess, and posts it when enough minutes have passed since the last upload time
 * kept in shared preferences. ProcessTelemetry takes a single object argument and starts its work
 * on the thread pool, so it returns before any of that work is done. The upload time is stored as
 * text; the string form of DateTimeOffset.MinValue marks that no time was stored yet. Any
 * exception in a run is caught and dropped.
 */
using System;
using System.Threading.Tasks;
using TransApp.DataManager.Interfaces;
using TransApp.Services.Interfaces;
using Xamarin.Essentials;

namespace TransApp.Helper
{
    public class TelemetryHelper
    {
        /// <summary>
        /// Resolved once in the constructor and used for both the local insert and the post.
        /// </summary>
        private ITelemetryDataAccess dataAccess;

        public TelemetryHelper()
        {
            dataAccess = BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<ITelemetryDataAccess>();
        }

        public void ProcessTelemetry(object state)
        {
            // Running on the thread pool lets a caller on a timer or UI thread return at once.
            Task.Run(async () =>
            {
                try
                {
                    if (App.IsDriverOnDuty && App.OnDutyLoad != null)
                    {
                        var data = await GetTelemetryData();
                        // DateTimeOffset.MinValue.ToString() is both the default and the "never
                        // stored" marker compared just below.
                        var time = App.SharedPreferences.Get(Config.LastUploadedTimestamp, DateTimeOffset.MinValue.ToString(), false);
                        DateTimeOffset lastUploadTimestamp;
                        
                        // First time we are sending telemetry data.
                        // Store current timestamp as Last Uploaded timestamp.
                        if (time == DateTimeOffset.MinValue.ToString())
                        {
                            // On the first run the current fix's UTC time becomes the baseline, so
                            // nothing is uploaded until a later fix exceeds the interval.
                            lastUploadTimestamp = data.Timestamp.ToUniversalTime();
                            App.SharedPreferences.Set(Config.LastUploadedTimestamp, lastUploadTimestamp.ToString(), false);
                            App.SharedPreferences.Set(Config.LastSuccessfulUploadedTimestamp, lastUploadTimestamp.ToString(), false);
                        }
                        else
                        {
                            // The stored text is parsed back with the current culture, matching
                            // how it was written with ToString.
                            lastUploadTimestamp = DateTimeOffset.Parse(time);
                        }

                        // Safe check for Null.
                        if (data != null)
                        {
                            await SaveTelemetry(data);
                            await CheckIfTimeToUploadTelemetry(data, lastUploadTimestamp);                            
                        }
                        else
                        {
                            await CheckIfTimeToUploadTelemetry(data, lastUploadTimestamp);
                        }
                    }                      
                }
                catch (Exception ex)
                {
                }
            });
        }

        private async Task UploadTelemetry(Location data)
        {
            var current = Connectivity.NetworkAccess;
            
            // Check if Internet is available
            if (current == NetworkAccess.Internet)
            {
                // Without internet access the fix is skipped here; it was already stored by
                // SaveTelemetry.
                await dataAccess.PostTelemetry(data);              
            }
        }

        private async Task SaveTelemetry(Location data)
        {
            var timestamp = data.Timestamp.ToUniversalTime();
            await dataAccess.InsertTelemetry(data.Latitude, data.Longitude, timestamp);
        }

        private async Task CheckIfTimeToUploadTelemetry(Location data, DateTimeOffset lastUploadDate)
        {
            // Example: with an interval of 5, a last upload at 10:00 and a fix at 10:06 UTC, 6 > 5
            // and the fix is posted; at exactly 10:05 it is not.
            var timestamp = data.Timestamp.ToUniversalTime();

            // Checking Upload time interval
            if (timestamp.Subtract(lastUploadDate).TotalMinutes > App.UserPersonaData.ServerParameters.TimeIntervalForAutoTransmissionOfGeoData)
            {
                await UploadTelemetry(data);
            }
        }

        private async Task<Location> GetTelemetryData()
        {
            // Resolved on every call; a null service makes the awaited expression null.
            var service = BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<IGeoLocationService>();
            return await service?.GetCurrentLocation();
        }
    }
}
