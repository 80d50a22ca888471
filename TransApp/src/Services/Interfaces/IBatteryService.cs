/*
 * Single call that asks to ignore battery optimization for the app.
 */
namespace TransApp.Services.Interfaces
{
    public interface IBatteryService
    {
        void IgnoreBatteryOptimization();
    }
}
