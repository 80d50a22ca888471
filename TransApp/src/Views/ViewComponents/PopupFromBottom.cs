using System;
using TransApp.Localization;
using TransApp.Model;
using Xamarin.Forms;

namespace TransApp.Views.ViewComponents
{
    /// <summary>
    /// Menu that rises from the bottom over a dimmed page: one row per PopupListItem of the view
    /// model's PopUpList (icon and name; a tap raises the item's Clicked) and a close row that
    /// raises CloseIconClicked.
    /// </summary>
    public class PopupFromBottom : ContentView
    {
        public event EventHandler CloseIconClicked;

        /// <summary>
        /// The binding context must expose a PopUpList collection. Without it the list stays empty
        /// and only the close row shows.
        /// </summary>
        public PopupFromBottom(object bindingContext)
        {
            BindingContext = bindingContext;

            var items = new StackLayout { Spacing = 0, AutomationId = "AID_Popup_List" };
            // The DataTemplate calls CreateRow once per item, so every row gets its own controls
            // and its own tap recognizer.
            BindableLayout.SetItemTemplate(items, new DataTemplate(CreateRow));
            items.SetBinding(BindableLayout.ItemsSourceProperty, "PopUpList");

            var close = new Label
            {
                Text = TransportResource.Rx("Cancel"),
                AutomationId = "AID_Popup_Close",
                Padding = new Thickness(20, 15),
                HorizontalTextAlignment = TextAlignment.Center
            };
            close.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
            // The popup never removes itself. Whoever subscribes to CloseIconClicked has to
            // dismiss it.
            close.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => CloseIconClicked?.Invoke(this, EventArgs.Empty)) });

            var panel = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.EndAndExpand, Children = { items, close } };
            panel.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");

            var backdrop = new BoxView { Color = Color.Black, Opacity = 0.4 };
            backdrop.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => CloseIconClicked?.Invoke(this, EventArgs.Empty)) });

            // The backdrop is added first, so the panel is drawn over it. The panel is aligned to
            // the bottom, so taps above it hit the backdrop and close the popup.
            var grid = new Grid();
            grid.Children.Add(backdrop);
            grid.Children.Add(panel);
            Content = grid;
        }

        private View CreateRow()
        {
            var icon = new Image { WidthRequest = 24, HeightRequest = 24, VerticalOptions = LayoutOptions.Center };
            icon.SetBinding(Image.SourceProperty, nameof(PopupListItem.IconResource));
            var name = new Label { VerticalTextAlignment = TextAlignment.Center };
            name.SetBinding(Label.TextProperty, nameof(PopupListItem.Name));
            name.SetBinding(AutomationIdProperty, nameof(PopupListItem.Name));
            name.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            var row = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(20, 12), Spacing = 15, Children = { icon, name } };
            row.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => (row.BindingContext as PopupListItem)?.OnClicked())
            });
            return row;
        }
    }
}
