/*
 * Supplies two item DataTemplates for this page, one for selection mode and one for non-selection
 * mode, each building its view from a factory delegate.
 */
namespace TransApp.Views.EmployeePersona
{
    using TransApp.Views.ViewComponents;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeLoadOrTripAttachmentPage : TransApp.Base.BaseContentPage
    {
        private static DataTemplate CreateSelectionModeItemTemplate()
        {
            // The factory runs each time the template creates content, so each item gets its own
            // view instance rather than sharing one.
            return new DataTemplate(() => new AttachmentsSelectionModeTemplate());
        }

        private static DataTemplate CreateNonSelectionModeItemTemplate()
        {
            return new DataTemplate(() => new Attachments_NonSelectionMode_Template());
        }
    }
}
