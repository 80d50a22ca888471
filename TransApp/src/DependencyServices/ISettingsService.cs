/*
 * Opens the device settings app for the given app bundle ID.
 */
namespace TransApp.DependencyServices
{
	public interface ISettingsService
	{
		void LaunchSettingsApp(string appBundleId);
	}
}
