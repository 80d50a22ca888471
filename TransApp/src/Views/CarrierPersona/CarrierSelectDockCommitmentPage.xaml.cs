/*
 * Carrier page for selecting a dock commitment. It creates its own view model and binds it only
 * when the current load type is not Trip. For trips it shows a placeholder view and a toast
 * instead. Each appearance rebuilds the entity id bar and title from Config and writes the title
 * back to Config. Each disappearance broadcasts a refresh message for the processing stop detail.
 */
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using BrariNor.Xamarin.Core.UI;
using TransApp.Constants;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Utility;
using TransApp.ViewModels;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierSelectDockCommitmentPage : BaseContentPage
    {
        private SelectDockCommitmentViewModel viewModel;
        public string PageTitle { get; set; }

        public CarrierSelectDockCommitmentPage(IStopDetailsDataAccess stopDetailsDataAccess)
        {
            InitializeComponent();
            viewModel = new SelectDockCommitmentViewModel(stopDetailsDataAccess);
            // The menu is shown only when the driver is on duty and an on-duty stop is set.
            gridMenu.IsVisible = (App.IsDriverOnDuty && Config.OnDutyStop!=null) ? true : false;
            if (Config.CurrentLoadType != Base.Enums.LoadType.Trip)
            {
                BindingContext = viewModel;
            }
            else
            {
                this.Content = new NoPageContentView();
                MessageService?.ShowShortToastMessage(Localization.TransportResource.Rx("ProofOfDelivery_TripDock_OptionIsNotAvailable"));
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadOrTripId.BarView = GenericHelper.GetEntityIdAndProcessingBarView(Config.CurrentLoadType, Config.CurrentLoadOrTripId);
            PageTitle = GenericHelper.GetOnDutyPageTitle(Config.CurrentLoadType, Config.CurrentLoadOrTripId);
            Config.OnDutyPageTitle = PageTitle;
            PageTitleLabel.Text = PageTitle;
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            // The awaited delay makes this async void method return to its caller first, so the
            // refresh message is sent about 50 ms after the page has disappeared.
            await Task.Delay(50);
            MessagingCenter.Send(new HomePageViewCell(), TransAppConstants.ProcessingStopDetailRefresh);
        }
    }
}
