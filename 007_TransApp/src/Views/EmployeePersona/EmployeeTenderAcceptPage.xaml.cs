namespace TransApp.Views.EmployeePersona;

using System.Threading.Tasks;

using TransApp.Base;

using Xamarin.Forms;

[QueryProperty("Uri", "uri")]
public partial class EmployeeTenderAcceptPage : BaseContentPage
{
    /// <inheritdoc />
    public override async Task OnAppearingAsync()
    {
        // Only the base behaviour runs here; this page adds no setup or teardown.
        await base.OnAppearingAsync();
    }

    /// <inheritdoc />
    public override async Task OnDisappearingAsync()
    {
        await base.OnDisappearingAsync();
    }
}
