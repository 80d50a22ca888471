/*
 * Builds the page's XAML and binds it to the injected CarrierAndEmployeeDetailsBaseViewModel; the
 * page adds no logic of its own.
 */
namespace TransApp.Views.CarrierPersona;

using TransApp.Base;
using TransApp.ViewModels.Common;

public partial class CarrierTenderAcceptPage : BaseContentPage
{
    public CarrierTenderAcceptPage(CarrierAndEmployeeDetailsBaseViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
