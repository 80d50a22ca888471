/*
 * An outlined button that copies its bindable properties onto the child views from its XAML
 * (CentralLabel, OutlineFrame, ButtonGrid) and shows an optional leading SVG icon.
 * OnPropertyChanged is the single dispatch point: each change to text, colors, font, size,
 * read-only state or icon goes to the matching child. HandleIcon creates the icon image the first
 * time a source is set and discards it when the source is cleared. LeadingImage is null while no
 * icon is shown, so every icon branch checks it first. A click starts a short fade on the frame
 * and raises ButtonClicked.
 */
using LorleVo.BaseControls;
using LorleVo.Enums;
using LorleVo.Theme;
using LorleVo.Utils;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorleVo.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OutlineIconButtonComponent : ButtonControl.ButtonBaseComponent
    {
        /// <summary>
        /// Null while IconSource is null or empty. HandleIcon creates it, adds it to ButtonGrid,
        /// and removes and clears it again.
        /// </summary>
        private BYSvgCachedImage LeadingImage;
        public event EventHandler<EventArgs> ButtonClicked;
        public Action ValidateForm { get; set; }

        /// <summary>
        /// Bindable Shape Property
        /// </summary>
        public static readonly BindableProperty ShapeProperty =
            BindableProperty.Create(nameof(Shape), typeof(ButtonShape), typeof(OutlineIconButtonComponent), ButtonShape.RoundedRectangle, BindingMode.TwoWay);
        public ButtonShape Shape
        {
            get { return (ButtonShape)GetValue(ShapeProperty); }
            set { SetValue(ShapeProperty, value); }
        }

        /// <summary>
        /// Bindable BorderWidth Property
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(OutlineIconButtonComponent), 1);
        public int BorderWidth
        {
            get { return (int)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        public OutlineIconButtonComponent()
        {
            InitializeComponent();
            // Icon fill and text colors both start from the theme's button color, read from
            // BaseTheme as a hex string.
            IconFillColor = TextColor = Color.FromHex(BaseControl.BaseTheme[ThemeColor.ButtonColor]);
        }

        /// <summary>
        /// The base handler runs first. After that, only the first branch whose condition holds
        /// runs. TextColor and Color changes are ignored while IsReadOnly is set, so the disabled
        /// color stays. Leaving read-only restores Color, not TextColor, to the label, border and
        /// icon.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(Text))
            {
                CentralLabel.Text = Text;
                if (LeadingImage != null)
                    LeadingImage.Margin = !string.IsNullOrEmpty(Text) ? new Thickness(0, 0, 8, 0) : 0;
            }
            else if (propertyName == nameof(TextColor) && !IsReadOnly)
                CentralLabel.TextColor = TextColor;
            else if (propertyName == nameof(CharacterSpacing))
                CentralLabel.CharacterSpacing = CharacterSpacing;
            else if (propertyName == nameof(FontAttribute))
                CentralLabel.FontAttributes = FontAttribute;
            else if (propertyName == nameof(FontSize))
                CentralLabel.FontSize = FontSize;
            else if (propertyName == nameof(IsReadOnly))
            {
                // In read-only mode, the label, border and icon all take the theme's disabled
                // color, and the frame is disabled.
                CentralLabel.TextColor = IsReadOnly ? Color.FromHex(BaseControl.BaseTheme[ThemeColor.DisabledColor]) : Color;
                OutlineFrame.BorderColor = IsReadOnly ? Color.FromHex(BaseControl.BaseTheme[ThemeColor.DisabledColor]) : Color;
                OutlineFrame.IsEnabled = !IsReadOnly;
                if (LeadingImage != null)
                    LeadingImage.ImageColor = IsReadOnly ? Color.FromHex(BaseControl.BaseTheme[ThemeColor.DisabledColor]) : Color;
            }
            else if (propertyName == nameof(IsAllCaps))
                CentralLabel.TextTransform = IsAllCaps ? TextTransform.Uppercase : TextTransform.Default;
            else if (propertyName == nameof(HeightRequest))
                OutlineFrame.HeightRequest = HeightRequest;
            else if (propertyName == nameof(WidthRequest))
                OutlineFrame.WidthRequest = WidthRequest;
            else if (propertyName == nameof(Color) && !IsReadOnly)
            {
                OutlineFrame.BorderColor = Color;
                CentralLabel.TextColor = Color;
                if (LeadingImage != null)
                    LeadingImage.ImageColor = Color;
            }
            else if (propertyName == nameof(IconSource))
                HandleIcon();
            else if (propertyName == nameof(IconHeightRequest) && LeadingImage != null)
                LeadingImage.HeightRequest = IconHeightRequest;
            else if (propertyName == nameof(IconWidthRequest) && LeadingImage != null)
                LeadingImage.WidthRequest = IconWidthRequest;
        }

        private void HandleIcon()
        {
            // A null or empty source removes any existing icon instead of showing a blank image.
            if (!string.IsNullOrEmpty(IconSource))
            {
                if (LeadingImage == null)
                {
                    // The new image copies the current color, sizes and margin. Earlier
                    // IconHeightRequest and IconWidthRequest changes skipped their branches
                    // because the image was still null.
                    LeadingImage = new BYSvgCachedImage
                    {
                        ImageColor = IsReadOnly ? LorleVo.Utils.Extensions.ToFormsColor(ThemeColor.DisabledColor) : Color,
                        HeightRequest = IconHeightRequest,
                        WidthRequest = IconWidthRequest,
                        VerticalOptions = LayoutOptions.Center,
                        Margin = !string.IsNullOrEmpty(Text) ? new Thickness(0, 0, 8, 0) : 0,
                    };
                    // The binding formats the button's own AutomationId into the icon's. For
                    // example, "save" becomes "btn_save_icon"; the doubled braces in the
                    // interpolated string produce a literal {0}.
                    LeadingImage.SetBinding(AutomationIdProperty, new Binding(nameof(AutomationId), BindingMode.Default, null, null, $"btn_{{0}}_icon", this));
                    ButtonGrid.Children.Add(LeadingImage);
                }
                // The source is set on every call, so changing a non-empty IconSource reuses the
                // existing image and only swaps its picture.
                LeadingImage.Source = IconSource;
            }
            else if (LeadingImage != null)
            {
                ButtonGrid.Children.Remove(LeadingImage);
                // Clearing the field makes the next non-empty source build a fresh image with the
                // current state.
                LeadingImage = null;
            }
        }

        private void Button_Clicked(object sender, EventArgs args)
        {
            // The fade is posted to the main thread and not awaited, so ButtonClicked fires right
            // away without waiting for the animation.
            Device.BeginInvokeOnMainThread(async () => await ControlTouchEffect(OutlineFrame));
            ButtonClicked?.Invoke(this, args);
        }

        private async Task ControlTouchEffect(Frame tappedFrame)
        {
            // Opacity drops to 0.7 at once, then FadeTo animates it back to 1 over 250 ms.
            tappedFrame.Opacity = 0.7;
            await tappedFrame.FadeTo(1, 250);
        }
    }
}
