using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TransApp.Base;
using TransApp.ViewModels;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShipmentDetailsPage : BaseContentPage
    {
        public ShipmentDetailsPage(ShipmentDetailsViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
            BindableLayout.SetItemTemplate(itemsLayout, new DataTemplate(CreateShipmentItemView));
        }

        /// <summary>
        /// A damaged-quantity row's entry ignores touches, so a tap on the row focuses it.
        /// </summary>
        private void DamagedQuantity_Tapped(object sender, EventArgs e)
        {
            (sender as Grid)?.Children.OfType<Entry>().FirstOrDefault()?.Focus();
        }
    }
}
