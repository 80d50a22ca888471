/*
 * Builds in code the DataTemplate for one app bar action item: a Grid whose single cell stacks an
 * icon-font label, an image icon, a dot badge and a text badge. Item fields such as IconText,
 * IconSource, IsBadgeShown and BadgeText bind to the item. Both icons take their colour from
 * TitleColor on appBar. Only the image raises ActionItem_Tapped.
 */
using LorleVo.Components.ImageComponent;
using LorleVo.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ImageComponentView = LorleVo.Components.ImageComponent.ImageComponent;

namespace LorleVo.Components.AppBarControl
{
    public partial class AppBarComponent : BaseBYContentView
    {
        /// <summary>
        /// Each call yields a new template whose factory runs once per item shown, so no controls
        /// are shared between items.
        /// </summary>
        private DataTemplate CreateActionItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid();

                var iconLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = 30d,
                    HeightRequest = 30d
                };
                iconLabel.SetBinding(Label.TextProperty, "IconText");
                iconLabel.SetBinding(Label.TextColorProperty, new Binding("TitleColor", source: appBar));
                iconLabel.SetBinding(Label.FontFamilyProperty, "IconFontFamily");
                // AutomationId comes from IconText, so an IconText of "x" gives "cm_x_left_icon".
                iconLabel.SetBinding(AutomationIdProperty, "IconText", stringFormat: "cm_{0}_left_icon");
                grid.Children.Add(iconLabel);

                var iconImage = new ImageComponentView();
                iconImage.SetValue(ImageComponentView.HeightProperty, 24d);
                iconImage.SetValue(ImageComponentView.WidthProperty, 24d);
                // An item with an ID of "7" gets "apb_toolbaricon_7".
                iconImage.SetBinding(AutomationIdProperty, "ID", stringFormat: "apb_toolbaricon_{0}");
                iconImage.SetBinding(ImageComponentView.ColorProperty, new Binding("TitleColor", source: appBar));
                // Padding of 12 on the sides and 16 above and below surrounds the 24 by 24 icon.
                iconImage.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(12d, 16d));
                iconImage.SetBinding(ImageComponentView.SourceProperty, "IconSource");
                iconImage.Tapped += ActionItem_Tapped;

                // Hides the image while IconSource is null, so items that use only the icon-font
                // label show no empty image.
                var hideWithoutIcon = new DataTrigger(typeof(ImageComponentView))
                {
                    Binding = new Binding("IconSource"),
                    Value = null
                };
                hideWithoutIcon.Setters.Add(new Setter { Property = IsVisibleProperty, Value = false });
                iconImage.Triggers.Add(hideWithoutIcon);
                grid.Children.Add(iconImage);

                // A 10 by 10 frame with a corner radius of 5 draws a round dot at the top right,
                // 16 down and 8 in from the edge.
                var badgeDot = new Frame
                {
                    Padding = new Thickness(0d),
                    VerticalOptions = LayoutOptions.Start,
                    HasShadow = false,
                    CornerRadius = 5f,
                    HeightRequest = 10d,
                    Margin = new Thickness(0d, 16d, 8d, 0d),
                    WidthRequest = 10d,
                    HorizontalOptions = LayoutOptions.End
                };
                badgeDot.SetBinding(IsVisibleProperty, "IsBadgeShown");
                badgeDot.SetBinding(BackgroundColorProperty, "BadgeBackgroundColor");
                grid.Children.Add(badgeDot);

                // The converter is looked up in this view's Resources first and then in the
                // application's, each time an item is built; if neither has it, the indexer throws
                // KeyNotFoundException.
                var stringToBooleanConverter = (IValueConverter)(Resources != null && Resources.TryGetValue("stringToBooleanConverter", out var converter)
                    ? converter
                    : Application.Current.Resources["stringToBooleanConverter"]);

                var badgeFrame = new Frame
                {
                    Padding = new Thickness(0d),
                    VerticalOptions = LayoutOptions.Start,
                    HasShadow = false,
                    CornerRadius = 10f,
                    Margin = new Thickness(0d, 8d, 4d, 0d),
                    HorizontalOptions = LayoutOptions.End
                };
                // The text badge shows only when the converter turns BadgeText into true.
                badgeFrame.SetBinding(IsVisibleProperty, "BadgeText", converter: stringToBooleanConverter);
                badgeFrame.SetBinding(BackgroundColorProperty, "BadgeBackgroundColor");

                var badgeLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(5d, 0d),
                    FontSize = 12d
                };
                // The text colour binds to BageTextColor on the item; the frame shares
                // BadgeBackgroundColor with the dot.
                badgeLabel.SetBinding(Label.TextColorProperty, "BageTextColor");
                badgeLabel.SetBinding(Label.TextProperty, "BadgeText");
                badgeFrame.Content = badgeLabel;
                grid.Children.Add(badgeFrame);

                return grid;
            });
        }
    }
}
