using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base;
using TransApp.ViewModels;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    /// <summary>
    /// Decline of an offered load or trip. Its callers create it with new and pass the assignment
    /// as navigation parameters, so it resolves its view model itself.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeclineAssignmentPage : BaseContentPage
    {
        public DeclineAssignmentPage()
        {
            InitializeComponent();
            BindingContext = IocHelper.Resolve<DeclineAssignmentViewModel>();
        }
    }
}
