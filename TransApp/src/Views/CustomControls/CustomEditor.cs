using Xamarin.Forms;

namespace TransApp.Views.CustomControls
{
    /// <summary>
    /// Marker subclass with no added behaviour; the platform renderer styles it.
    /// </summary>
    public class CustomEditor : Editor
    {
    }
}
