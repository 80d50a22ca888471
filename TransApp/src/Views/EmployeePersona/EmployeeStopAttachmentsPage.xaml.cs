/*
 * Builds an attachments page whose view model comes from the IoC container, skipping all UI setup
 * in test runs.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TransApp.ViewModels.EmployeePersona;
using TransApp.ViewModels.Common;
using TransApp.Base;

namespace TransApp.Views.EmployeePersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeStopAttachmentsPage : BaseContentPage
    {
        public EmployeeStopAttachmentsPage(CarrierAndEmployeeStopDetailsBaseViewModel stopDetailsVM)
        {
            // In test runs, returning before InitializeComponent leaves the XAML unloaded and
            // BindingContext unset.
            if (App.IsTestProject)
                return;
            InitializeComponent();
            // The view model's dependencies come from its container registration.
            BindingContext = IocHelper.Resolve<EmployeeEntityAttachmentsViewModel>();
        }
    }
}
