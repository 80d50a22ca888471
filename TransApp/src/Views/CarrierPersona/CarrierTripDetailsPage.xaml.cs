using TransApp.Base;
using TransApp.ViewModels.CarrierPersona;
using Xamarin.Forms;

namespace TransApp.Views.CarrierPersona;

public partial class CarrierTripDetailsPage : BaseContentPage
{
    /// <summary>Initializes a new instance of the <see cref="CarrierTripDetailsPage"/> class.</summary>
    public CarrierTripDetailsPage(CarrierTripDetailsViewModel viewModel)
	{
		// Builds the controls declared in the page's XAML; named elements are null until this call
		// has run.
		InitializeComponent();
		BindingContext = viewModel;
	}
}
