/*
 * A button control that copies its inherited bindable properties onto child views declared in XAML
 * (CentralLabel, ButtonOutlineFrame, ButtonGrid). It can add or remove a leading SVG icon, and it
 * raises ButtonClicked after a short opacity animation. OnPropertyChanged routes each changed
 * property name to a single update. While IsReadOnly is set, new text, background and icon colors
 * are held back, and clearing IsReadOnly reapplies their current values. HandleIcon creates the
 * icon the first time IconSource is non-empty, then reuses it until IconSource is cleared.
 */
using LorleVo.Components.ButtonControl;
using LorleVo.Enums;
using LorleVo.Theme;
using LorleVo.Utils;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorleVo.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilledIconButtonComponent : ButtonBaseComponent
    {
        public event EventHandler<EventArgs> ButtonClicked;

        /// <summary>
        /// Null whenever no icon is shown, which is why every icon update checks it first.
        /// </summary>
        BaseControls.BYSvgCachedImage LeadingImage;

        public Action ValidateForm { get; set; }

        public ButtonShape Shape
        {
            get { return (ButtonShape)GetValue(ShapeProperty); }
            set { SetValue(ShapeProperty, value); }
        }

        /// <summary>
        /// Defaults to RoundedRectangle when no value is set.
        /// </summary>
        public static readonly BindableProperty ShapeProperty =
            BindableProperty.Create(
                "Shape",
                typeof(ButtonShape),
                typeof(FilledIconButtonComponent),
                ButtonShape.RoundedRectangle);

        public FilledIconButtonComponent()
        {
            InitializeComponent();

            // TextColor is assigned first and IconFillColor second, and both get the theme's
            // brightness color. The TextColor change goes through OnPropertyChanged, so
            // CentralLabel picks it up at once.
            IconFillColor = TextColor = Color.FromHex(Theme.BaseControl.BaseTheme[ThemeColor.ButtonColorBrightness]);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == "Text")
            {
                CentralLabel.Text = Text;

                if (LeadingImage is not null)
                {
                    // The 8-unit right margin separates the icon from the text. An icon-only
                    // button gets no trailing gap.
                    LeadingImage.Margin = !string.IsNullOrEmpty(Text) ? new Thickness(0, 0, 8, 0) : 0;
                }
            }
            else if (propertyName == "TextColor")
            {
                // While read-only, the label keeps the hint color. The new TextColor is applied
                // later, when IsReadOnly is cleared.
                if (!IsReadOnly)
                {
                    CentralLabel.TextColor = TextColor;
                }
            }
            else if (propertyName == "CharacterSpacing")
            {
                CentralLabel.CharacterSpacing = CharacterSpacing;
            }
            else if (propertyName == "FontAttribute")
            {
                CentralLabel.FontAttributes = FontAttribute;
            }
            else if (propertyName == "FontSize")
            {
                CentralLabel.FontSize = FontSize;
            }
            else if (propertyName == "IsReadOnly")
            {
                // When IsReadOnly becomes true, the label and icon take the hint color and the
                // frame takes the disabled color. When it becomes false, the stored TextColor,
                // Color and IconFillColor are restored.
                CentralLabel.TextColor = IsReadOnly ? Color.FromHex(Theme.BaseControl.BaseTheme[ThemeColor.HintColor]) : TextColor;
                ButtonOutlineFrame.BackgroundColor = IsReadOnly ? ThemeColor.DisabledColor.ToFormsColor() : Color;
                // Disabling the frame is what stops taps while read-only.
                ButtonOutlineFrame.IsEnabled = !IsReadOnly;

                if (LeadingImage is not null)
                {
                    LeadingImage.ImageColor = IsReadOnly ? Color.FromHex(Theme.BaseControl.BaseTheme[ThemeColor.HintColor]) : IconFillColor;
                }
            }
            else if (propertyName == "IsAllCaps")
            {
                CentralLabel.TextTransform = IsAllCaps ? TextTransform.Uppercase : TextTransform.Default;
            }
            else if (propertyName == "HeightRequest")
            {
                ButtonOutlineFrame.HeightRequest = HeightRequest;
            }
            else if (propertyName == "WidthRequest")
            {
                ButtonOutlineFrame.WidthRequest = WidthRequest;
            }
            else if (propertyName == "Color")
            {
                if (!IsReadOnly)
                {
                    ButtonOutlineFrame.BackgroundColor = Color;
                }
            }
            else if (propertyName == "IconSource")
            {
                // HandleIcon covers all three cases: creating the icon, swapping its source, and
                // removing it.
                HandleIcon();
            }
            else if (propertyName == "IconHeightRequest" && LeadingImage is not null)
            {
                LeadingImage.HeightRequest = IconHeightRequest;
            }
            else if (propertyName == "IconWidthRequest" && LeadingImage is not null)
            {
                LeadingImage.WidthRequest = IconWidthRequest;
            }
            else if (propertyName == "IconFillColor" && LeadingImage is not null)
            {
                if (!IsReadOnly)
                {
                    LeadingImage.ImageColor = IconFillColor;
                }
            }
        }

        private void HandleIcon()
        {
            if (!string.IsNullOrEmpty(IconSource))
            {
                if (LeadingImage is null)
                {
                    LeadingImage = new BaseControls.BYSvgCachedImage
                    {
                        ImageColor = IsReadOnly ? ThemeColor.HintColor.ToFormsColor() : IconFillColor,
                        HeightRequest = IconHeightRequest,
                        WidthRequest = IconWidthRequest,
                        VerticalOptions = LayoutOptions.Center,
                        Margin = !string.IsNullOrEmpty(Text) ? new Thickness(0, 0, 8, 0) : 0
                    };
                    // The icon's AutomationId follows the button's, so AutomationId "save" gives
                    // the icon "btn_save_icon".
                    LeadingImage.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "btn_{0}_icon", source: this));
                    ButtonGrid.Children.Add(LeadingImage);
                }

                LeadingImage.Source = IconSource;
            }
            else
            {
                if (LeadingImage is not null)
                {
                    ButtonGrid.Children.Remove(LeadingImage);
                    // Clearing the field means a later non-empty IconSource builds a new icon
                    // instead of reusing the removed one.
                    LeadingImage = null;
                }
            }
        }

        private void Button_Clicked(object sender, EventArgs args)
        {
            // The animation is started but not awaited, so ButtonClicked fires straight away
            // without waiting for the fade.
            ControlTouchEffect(ButtonOutlineFrame);
            ButtonClicked?.Invoke(this, args);
        }

        private async void ControlTouchEffect(Frame tappedFrame)
        {
            //Animations
            tappedFrame.Opacity = 0.7;
            // Opacity drops to 0.7 and then fades back to 1 over FadeTo's default length of 250
            // ms.
            await tappedFrame.FadeTo(1);
        }
    }
}
