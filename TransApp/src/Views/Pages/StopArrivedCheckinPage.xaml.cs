/*
 * Sets up the check-in page for an arrived stop; in test runs the constructor does nothing, so no
 * UI or view model is created.
 */
namespace TransApp.Views.Pages
{
    public partial class StopArrivedCheckinPage
    {
        public StopArrivedCheckinPage()
        {
            if (!App.IsTestProject)
            {
                InitializeComponent();

                //hide the back key
                IsBackButtonDisabled = true;

                // The view model is resolved from the container rather than constructed here.
                BindingContext = BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<TransApp.ViewModels.StopArrivedCheckinViewModel>();
            }
        }
    }
}
