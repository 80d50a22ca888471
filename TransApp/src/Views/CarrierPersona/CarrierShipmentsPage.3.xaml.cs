/*
 * Shows a carrier shipments page that takes a required view model at construction and binds to it
 * whenever the page appears.
 */
using System;
using TransApp.Base;
using TransApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TransApp.Services;
using TransApp.Localization;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierShipmentsPage : BaseContentPage
    {
        private readonly CarrierPersonaViewModel _carrierPersonaViewModel;

        public CarrierShipmentsPage(CarrierPersonaViewModel carrierPersonaViewModel)
        {
            // A null view model fails here, at construction, instead of surfacing later as blank
            // bindings.
            _carrierPersonaViewModel = carrierPersonaViewModel ?? throw new ArgumentNullException(nameof(carrierPersonaViewModel));

            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Assigned on every appearance, after the base call, rather than in the constructor.
            BindingContext = _carrierPersonaViewModel;
        }
    }
}
