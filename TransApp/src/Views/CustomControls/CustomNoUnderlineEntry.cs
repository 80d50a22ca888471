/*
 * An Entry subclass with no members of its own, giving a separate type.
 */
using Xamarin.Forms;

namespace TransApp.Views.CustomControls
{
    public class CustomNoUnderlineEntry : Entry
    {
        public CustomNoUnderlineEntry()
        {
        }
    }
}
