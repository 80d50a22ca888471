using BrariNor.Xamarin.Controls.Core;
using BrariNor.Xamarin.PushNotifications.Models;
using BrariNor.Xamarin.PushNotifications.Services;
using Microsoft.Extensions.DependencyInjection;
using TransApp.Base;
using TransApp.ViewModels;
using TransApp.ViewModels.ShipmentViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StopDetailsPage : BaseContentPage
    {
    }
}
