using System;
using System.Collections.Generic;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base.Enums;
using TransApp.Localization;
using TransApp.Model.HomePage;
using TransApp.Views.Pages;
using Xamarin.Forms;

namespace TransApp.Views.ViewComponents
{
    /// <summary>
    /// Attach options for one entity (camera, gallery, files). A choice opens the attachments page
    /// for that entity and source; a choice or Cancel raises CloseIconClicked so the host hides
    /// the options.
    /// </summary>
    public class BottomAttachOptionsView : ContentView
    {
        public event EventHandler CloseIconClicked;

        /// <summary>
        /// Fixed at construction, so every option opens attachments for this one entity.
        /// </summary>
        private readonly AttachmentEntityType _entityType;
        private readonly string _entityId;

        public BottomAttachOptionsView(AttachmentEntityType entityType, string entityId)
        {
            _entityType = entityType;
            _entityId = entityId;

            // EndAndExpand pins the options to the bottom of the grid, above the backdrop that
            // fills the whole cell.
            var panel = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Children =
                {
                    CreateOption("Camera", "AID_Attach_Camera", () => OpenAttachments(MediaOption.CAMERA)),
                    CreateOption("Gallery", "AID_Attach_Gallery", () => OpenAttachments(MediaOption.GALLERY)),
                    CreateOption("Files", "AID_Attach_Files", () => OpenAttachments(MediaOption.FILE_EXPLORER)),
                    CreateOption("Cancel", "AID_Attach_Cancel", () => CloseIconClicked?.Invoke(this, EventArgs.Empty))
                }
            };
            panel.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");

            // Tapping the dimmed area closes the options in the same way as Cancel.
            var backdrop = new BoxView { Color = Color.Black, Opacity = 0.4 };
            backdrop.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => CloseIconClicked?.Invoke(this, EventArgs.Empty)) });

            var grid = new Grid();
            grid.Children.Add(backdrop);
            grid.Children.Add(panel);
            Content = grid;
        }

        /// <summary>
        /// textKey is a resource key that is translated here, not display text.
        /// </summary>
        private static View CreateOption(string textKey, string automationId, Action action)
        {
            var label = new Label
            {
                Text = TransportResource.Rx(textKey),
                AutomationId = automationId,
                Padding = new Thickness(20, 15)
            };
            label.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            label.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(action) });
            return label;
        }

        /// <summary>
        /// Declared async void, so no caller observes a failure in the push.
        /// </summary>
        private async void OpenAttachments(MediaOption media)
        {
            // Raised before navigating, so the host hides the options first.
            CloseIconClicked?.Invoke(this, EventArgs.Empty);
            var attachments = new ClientSideAttachmentModel
            {
                AttachmentEntityType = _entityType,
                AttachmentEntityCode = _entityId,
                Media = media
            };
            // The receiving page gets the model under the key "AttachmentsModel"; both sides must
            // use the same key.
            await App.navigationService.PushAsync(IocHelper.Resolve<AttachmentsPage>(),
                new Dictionary<string, object> { { "AttachmentsModel", attachments } });
        }
    }
}
