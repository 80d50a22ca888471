/*
 * Sets up the carrier's monthly tender offers page: it binds a view model that gets this page's
 * Navigation, loads the XAML, then replaces the standard title area with a custom navigation bar.
 */
using TransApp.Services.Dispatch;
using TransApp.Services.HomePageDetails;
using TransApp.Tendering.Services;
using TransApp.Tendering.ViewModels.CarrierPersona;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TransApp.Base;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierMonthlyTendersPage : BaseContentPage
    {
        #region Constructors      
        public CarrierMonthlyTendersPage()
        {

            this.Title = "Monthly_Tender_Offers";
            // The view model receives this page's Navigation so it can move between pages itself.
            CarrierMonthlyTendersPreviousPageModal viewmodel = new CarrierMonthlyTendersPreviousPageModal(Navigation);
            // Setting BindingContext before InitializeComponent lets the XAML bindings resolve
            // against the view model as soon as they are created.
            BindingContext = viewmodel;
            InitializeComponent();

            // The back button is hidden and the custom bar below fills the title view instead.
            NavigationPage.SetHasBackButton(this, false);
            var NavigationBar = new TransApp.Views.ViewComponents.NavigationBar
            {
                Title = AppResources.Monthly_Tender_Offers,
                ShowSearchIcon = false

            };
            NavigationPage.SetTitleView(this, NavigationBar);
        }
        #endregion
    }
}
