using Xamarin.Forms;

namespace TransApp.Views.CustomControls
{
    /// <summary>
    /// Picker drawn without its underline by the platform renderer; no added behaviour here.
    /// </summary>
    public class BorderlessPicker : Picker
    {
    }
}
