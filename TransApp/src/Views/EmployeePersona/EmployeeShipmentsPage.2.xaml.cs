/*
 * Builds the employee shipments page, binds it to a new view model, and on each size allocation
 * passes the dimensions to the base page's OnDisplaySizeChanged.
 */
namespace TransApp.Views.EmployeePersona
{
    using Base;
    using ViewModels.EmployeePersona;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeShipmentsPage : BaseContentPage
    {
        public EmployeeShipmentsPage()
        {
            InitializeComponent();
            BindingContext = new EmployeeShipmentsPageViewModel();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnDisplaySizeChanged(width, height);
            // Stretches the element named @this to the page's full allocated height on every
            // resize.
            this.@this.HeightRequest = height;
        }
    }
}
