/*
 * Builds a label reading the translated current load type, then a space, then the current load or
 * trip identifier.
 */
using TransApp.Helper;
using Xamarin.Forms;
namespace TransApp.Views.ViewComponents
{
    public partial class EntityIdView : ContentView
    {
        public EntityIdView()
        {
            // Must run first so that lblLoadOrTripId exists before its text is set.
            InitializeComponent();
            lblLoadOrTripId.Text = GenericHelper.HandleTranslationToLoadType(Config.CurrentLoadType) + " " + Config.CurrentLoadOrTripId;
        }
    }
}
