/*
 * Code-behind for a page that gets its view model from the IoC container and loads its compiled
 * XAML only outside test runs.
 */
namespace TransApp.Views.EmployeePersona
{
    using BrariNor.Xamarin.Core.DependencyInjection;
    using TransApp.Base;
    using TransApp.ViewModels.EmployeePersona;
    using Xamarin.Forms.Xaml;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeDeclineTenderPage : BaseContentPage
    {
        public EmployeeDeclineTenderPage()
        {
            // When App.IsTestProject is true, the page is built with no binding context and no
            // XAML.
            if (false == App.IsTestProject)
            {
                this.BindingContext = IocHelper.Resolve<EmployeeDeclineTenderViewModel>();
#pragma warning disable CS0618 // Type or member is obsolete
                InitializeComponent();
#pragma warning restore CS0618 // Type or member is obsolete
            }
        }
    }
}
