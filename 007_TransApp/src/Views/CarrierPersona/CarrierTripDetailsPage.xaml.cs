using TransApp.Base;
using Xamarin.Forms;

namespace TransApp.Views.CarrierPersona;

[QueryProperty(nameof(BookingForPickup), "BookingForPickup")]
public partial class CarrierTripDetailsPage : BaseContentPage
{
	/// <summary>
	/// The booking for pickup.
	/// </summary>
	public static BookingResponse BookingForPickup;

    /// <summary>Initializes a new instance of the <see cref="CarrierTripDetailsPage"/> class.</summary>
    public CarrierTripDetailsPage()
	{
		// Builds the controls declared in the page's XAML; named elements are null until this call
		// has run.
		InitializeComponent();
	}
}
