using TransApp.Base;
using TransApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierLoadOrTripAttachmentPage : BaseContentPage
    {
    }
}
