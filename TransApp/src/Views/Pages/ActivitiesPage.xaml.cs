using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivitiesPage
    {
        public ActivitiesPage()
        {
            // Test runs skip both the view model and the XAML, leaving the page empty.
            if (App.IsTestProject) return;
            BindingContext = IocHelper.Resolve<ActivitiesViewModel>();
            InitializeComponent();
        }
    }
}
