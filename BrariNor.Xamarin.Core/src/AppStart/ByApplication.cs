using Xamarin.Forms;

namespace BrariNor.Xamarin.Core.AppStart
{
    /// <summary>
    /// Base of the app's Application.
    /// </summary>
    public class ByApplication : Application
    {
        protected override void OnSleep()
        {
            CleanUp();
            base.OnSleep();
        }

        /// <summary>
        /// Called when the app goes to sleep; overrides release what they hold.
        /// </summary>
        protected virtual void CleanUp()
        {
        }
    }
}
