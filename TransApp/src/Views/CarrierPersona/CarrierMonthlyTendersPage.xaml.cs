/*
 * Builds the carrier monthly tenders page: outside test runs it loads the XAML, disables the back
 * button and binds a container-resolved view model.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base;
using TransApp.ViewModels.CarrierPersona;
using Xamarin.Forms.Xaml;

using Application = Xamarin.Forms.Application;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierMonthlyTendersPage : BaseContentPage
    {
        public CarrierMonthlyTendersPage()
        {
          // Under tests the page gets no layout or binding context.
          if (!App.IsTestProject)
          {
            InitializeComponent();
            IsBackButtonDisabled = true;
            BindingContext = IocHelper.Resolve<CarrierMonthlyTendersViewModel>();
          }
        }
    }
}
