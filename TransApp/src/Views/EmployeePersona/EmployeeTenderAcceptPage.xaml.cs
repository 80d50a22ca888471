/*
 * Page that receives its view model through the constructor and uses it as the binding source.
 */
namespace TransApp.Views.EmployeePersona;

using TransApp.Base;
using TransApp.ViewModels.Common;

public partial class EmployeeTenderAcceptPage : BaseContentPage
{
    public EmployeeTenderAcceptPage(CarrierAndEmployeeDetailsBaseViewModel viewModel)
    {
        InitializeComponent();
        // Child elements inherit this context, so their XAML bindings resolve against this view
        // model.
        BindingContext = viewModel;
    }
}
