/*
 * A button control that copies its properties onto a central label, an outline frame and an
 * optional leading SVG icon, and raises ButtonClicked after a short fade when tapped.
 * OnPropertyChanged sends each changed property name to the matching child, and the icon cases do
 * nothing while no icon exists. HandleIcon creates the icon when IconSource becomes non-empty and
 * removes it when IconSource is emptied. The IsReadOnly case swaps label and icon colors for the
 * theme's disabled color.
 */
using System;
using System.Runtime.CompilerServices;
using LorleVo.BaseControls;
using LorleVo.Components.ButtonControl;
using LorleVo.Effects;
using LorleVo.Enums;
using LorleVo.Theme;
using LorleVo.Utils;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorleVo.Components
{
    public partial class TextIconButtonComponent : ButtonBaseComponent
    {
        public event EventHandler<EventArgs> ButtonClicked;

        /// <summary>
        /// Stays null while IconSource is null or empty, which is why every icon case checks it
        /// first.
        /// </summary>
        BYSvgCachedImage LeadingImage;

        public Action ValidateForm { get; set; }

        public TextIconButtonComponent()
        {
            InitializeComponent();
            // The chained assignment sets TextColor and then IconFillColor to the same theme
            // button color.
            IconFillColor = TextColor = Color.FromHex(BaseControl.BaseTheme[ThemeColor.ButtonColor]);
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            switch (propertyName)
            {
                case "Text":
                    CentralLabel.Text = Text;
                    break;
                case "TextColor":
                    // Skipped while read-only so a text color change does not replace the disabled
                    // color.
                    if (IsReadOnly == false)
                        CentralLabel.TextColor = TextColor;
                    break;
                case "CharacterSpacing":
                    CentralLabel.CharacterSpacing = CharacterSpacing;
                    break;
                case "FontAttribute":
                    CentralLabel.FontAttributes = FontAttribute;
                    break;
                case "FontSize":
                    CentralLabel.FontSize = FontSize;
                    break;
                case "IsReadOnly":
                    // Leaving read-only restores Color, not TextColor, so the label takes whatever
                    // Color holds at that moment.
                    CentralLabel.TextColor = IsReadOnly == true ? Color.FromHex(BaseControl.BaseTheme[ThemeColor.DisabledColor]) : this.Color;
                    OutlineFrame.IsEnabled = !IsReadOnly;
                    if (LeadingImage != null)
                        LeadingImage.ImageColor = IsReadOnly == true ? Color.FromHex(BaseControl.BaseTheme[ThemeColor.DisabledColor]) : this.Color;
                    break;
                case "Color":
                    if (IsReadOnly == false)
                    {
                        CentralLabel.TextColor = Color;
                        if(LeadingImage != null)
                            LeadingImage.ImageColor = Color;
                    }
                    break;
                case "IsAllCaps":
                    CentralLabel.TextTransform = IsAllCaps == true ? TextTransform.Uppercase : TextTransform.Default;
                    break;
                case "HeightRequest":
                    OutlineFrame.HeightRequest = HeightRequest;
                    break;
                case "WidthRequest":
                    OutlineFrame.WidthRequest = WidthRequest;
                    break;
                case "IconSource":
                    HandleIcon();
                    break;
                case "IconHeightRequest":
                    if (LeadingImage != null)
                        LeadingImage.HeightRequest = IconHeightRequest;
                    break;
                case "IconWidthRequest":
                    if (LeadingImage != null)
                        LeadingImage.WidthRequest = IconWidthRequest;
                    break;
                case "IconFillColor":
                    if (LeadingImage != null)
                    {
                        LeadingImage.ImageColor = IconFillColor;
                    }
                    break;
            }
        }

        void HandleIcon()
        {
            if (!string.IsNullOrEmpty(IconSource))
            {
                // The image is built once; later IconSource changes only swap its Source, and its
                // size and color were taken from the properties when it was built.
                if (LeadingImage == null)
                {
                    LeadingImage = new BYSvgCachedImage
                    {
                        ImageColor = IsReadOnly == true ? LorleVo.Utils.Extensions.ToFormsColor(ThemeColor.DisabledColor) : IconFillColor
                        , HeightRequest = IconHeightRequest
                        , WidthRequest = IconWidthRequest
                        , VerticalOptions = LayoutOptions.Center
                        , Margin = new Thickness(0, 0, 8, 0)
                    };
                    // The icon's AutomationId follows this control's AutomationId through a format
                    // string, so an AutomationId of "save" gives "btn_save_icon".
                    LeadingImage.SetBinding(AutomationIdProperty, new Binding("AutomationId", BindingMode.Default, null, null, "btn_{0}_icon", this));
                    ButtonGrid.Children.Add(LeadingImage);
                }
                LeadingImage.Source = IconSource;
            }
            else
            {
                if (LeadingImage != null)
                {
                    // Removing the icon and clearing the field lets the next non-empty IconSource
                    // build a fresh one, and it turns the icon size and color cases into no-ops
                    // until then.
                    ButtonGrid.Children.Remove(LeadingImage);
                    LeadingImage = null;
                }
            }
        }

        void Button_Clicked(object sender, EventArgs args)
        {
            // The fade is not awaited, so ButtonClicked fires right away while the animation is
            // still running.
            TouchEffect(OutlineFrame);

            if (ButtonClicked != null)
                ButtonClicked(this, args);
        }

        private async void TouchEffect(View tappedFrame)
        {
            // Opacity drops to 0.7 at once, and FadeTo then animates it back to 1 over its default
            // length of 250 ms.
            tappedFrame.Opacity = 0.7;
            await tappedFrame.FadeTo(1);
        }
    }
}
