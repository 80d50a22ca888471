using System;
using Xamarin.Forms;
using Newtonsoft.Json;
using TransApp.ViewModels.CarrierPersona;
using BrariNor.Xamarin.Analytics;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.AnalyticsMaintainance;
using TransApp.Model;
using TransApp.Assets.Services;
using TransApp.Base;
using TransApp.Views.CarrierPersona.Popup;

namespace TransApp.Views.CarrierPersona
{
    public partial class CarrierLoadOrTripAttachmentPage : BaseContentPage
    {
		CarrierLoadOrTripAttachmentViewModel _viewModel;

		public CarrierLoadOrTripAttachmentPage()
		{

            // Under the test project the XAML is not loaded and no view model is resolved, so
            // _viewModel stays null and Handle_HeaderSelectTapped would throw if raised.
            if (!App.IsTestProject)
            {
                InitializeComponent();
                this.BindingContext = _viewModel = IocHelper.Resolve<CarrierLoadOrTripAttachmentViewModel>();
            }
        }

        public void Handle_HeaderSelectTapped(object sender, EventArgs e)
        {
            // The handler expects a StackLayout sender bound to an AttachmentGroup; any other
            // sender throws on the cast.
            var attachment = (sender as Xamarin.Forms.StackLayout).BindingContext as AttachmentGroup;
            _viewModel.OnHeaderSelectClicked(attachment);
        }
    }
}
