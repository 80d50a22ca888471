/*
 * Code-behind for a XAML-compiled page built on BaseContentPage; its constructor only builds the
 * markup-defined layout.
 */
using FFImageLoading.Forms;
using TransApp.Base;
using TransApp.Views;
using TransApp.Views.CustomControls;
using TransApp.Views.MenuPopupManager;
using TransApp.Views.PopupBehaviorPinCode;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static TransApp.Views.MenuPopupManager.PopupPage;

namespace TransApp.Views.EmployeePersona
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]    
    public partial class EmployeeMonthlyTendersPage : BaseContentPage
    {
        public EmployeeMonthlyTendersPage()
        {
            // Builds the XAML layout; named elements stay null until this runs, so any constructor
            // code using them must come after.
            InitializeComponent();
        }
    }
}
