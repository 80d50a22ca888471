using TransApp.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TransApp.Localization;
using TransApp.ViewModels;
using TransApp.Views.Customizing;
using TransApp.Services.ContractData;
using TransApp.Models.Attachments;
using TransApp.Helper;
using TransApp.ViewModels.CarrierPersona.Cargo;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierLoadOrTripAttachmentPage : BaseContentPage
    {
    }
}
