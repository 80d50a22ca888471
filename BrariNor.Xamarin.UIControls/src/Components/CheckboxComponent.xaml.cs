/*
 * Shows a checkbox next to a label, and keeps the checkbox's colors, the mandatory marker and the
 * vertical alignment in step with the component's bindable properties. The constructor paints the
 * initial colors, then listens to the label's changes and to its own. The OnPropertyChanged
 * override sends IsMandatory changes to SetMandatory and sends IsChecked, IsReadOnly and Color
 * changes to UpdateCheckboxColors. Changes to Text or to the label's FormattedText compare the
 * text length with a per-device line capacity and move the checkbox to the top when the text is
 * longer than that. Tapping the layout flips the inner checkbox.
 */
using System;
using System.Linq;
using System.Windows.Input;
using LorleVo.Enums;
using LorleVo.Theme;
using LorleVo.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TextType = LorleVo.Enums.TextType;

namespace LorleVo.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckboxComponent : BaseBYContentView
    {
        public Action ValidateForm { get; set; }
        public CheckboxComponent()
        {
            InitializeComponent();

            // Runs once here because OnPropertyChanged only reacts to later changes; with the
            // defaults (not checked, not read-only) the checkbox starts in the hint color.
            UpdateCheckboxColors();

            // Label changes are watched so that FormattedText set on the label (not through Text)
            // still drives alignment.
            labelComponent.PropertyChanged += Label_PropertyChanged;
            PropertyChanged += CheckboxComponent_PropertyChanged;
        }

        private void UpdateCheckboxColors()
        {
            // Read-only disables the whole view, not just the inner checkbox, so taps on the
            // layout are blocked as well.
            IsEnabled = !IsReadOnly;

            if (IsReadOnly)
            {
                checkbox.IsEnabled = false;
                checkbox.Color = Color.FromHex(BaseControl.BaseTheme[ThemeColor.DisabledColor]);
                labelComponent.TextColor = Color.FromHex(BaseControl.BaseTheme[ThemeColor.DisabledColor]);
                return;
            }

            checkbox.IsEnabled = true;
            // Only a checked box takes Color, whose default is PrimaryColor; an unchecked box uses
            // the theme's hint color.
            checkbox.Color = IsChecked ? Color : Color.FromHex(BaseControl.BaseTheme[ThemeColor.HintColor]);
            // Any label color applied earlier through TextColor is replaced here whenever
            // IsChecked, IsReadOnly or Color changes.
            labelComponent.TextColor = Color.FromHex(BaseControl.BaseTheme[ThemeColor.CardColorBrightness]);
            
        }

        private void Label_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("FormattedText"))
            {
                var label = sender as Label;
                OnFormattedTextChanged(label);
            };
        }

        /// <summary>
        /// Text is this component's own bindable property, so its changes arrive on the component's
        /// PropertyChanged event rather than the label's.
        /// </summary>
        private void CheckboxComponent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Text"))
            {
                OnTextChanged();
            };
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Returns early, so a mandatory change never repaints the checkbox colors.
            if (propertyName == nameof(IsMandatory))
            {
                SetMandatory();
                return;
            }

            if (propertyName.Equals(nameof(IsChecked)) ||
                propertyName.Equals(nameof(IsReadOnly)) ||
                (propertyName.Equals(nameof(Color))))
            {
                UpdateCheckboxColors();
            }
        }

        private void SetMandatory()
        {
            // The error color is set again on every IsMandatory change, and visibility simply
            // mirrors the flag.
            MandatoryLabel.TextColor = Color.FromHex(BaseControl.BaseTheme[ThemeColor.ErrorColor]);
            MandatoryLabel.IsVisible = IsMandatory;
        }

        private void OnFormattedTextChanged(Label sender)
        {
            // The capacity comes from idiom and orientation, e.g. 75 on a phone in portrait. Spans
            // totaling 80 characters give top alignment, and 60 characters give centered
            // alignment.
            var approxCharCount = CalculateApproximateNumberofCharactersInaLine();

            // A null FormattedText leaves the current alignment untouched.
            if (sender.FormattedText != null)
            {
                var sentenceLength = CalculateTextLengthOfFormattedString(sender.FormattedText);

                if (sentenceLength > approxCharCount)
                {
                    AlignCheckboxVerticallyStart();
                }
                else
                {
                     AlignCheckBoxVerticallyCenter();
                }
            }
        }

        private void OnTextChanged()
        {
            var approxCharCount = CalculateApproximateNumberofCharactersInaLine();

            // Unlike the FormattedText path, this only ever switches to top alignment and never
            // back to center. E.g. on a tablet in landscape (160), a 200-character Text aligns to
            // the top, while a shorter Text keeps whatever alignment was set before; a null Text
            // does nothing.
            if (Text != null && Text.Length > approxCharCount)
            {
                AlignCheckboxVerticallyStart();
            }
        }

        private void AlignCheckBoxVerticallyCenter()
        {
            checkbox.VerticalOptions = LayoutOptions.Center;
            labelComponent.VerticalOptions = LayoutOptions.Center;
            labelComponent.VerticalTextAlignment = TextAlignment.Center;
			// Clears the margin, which also undoes the negative top margin set for Android in
			// AlignCheckboxVerticallyStart.
			labelComponent.Margin = new Thickness(0, 0, 0, 0);
        }

        private void AlignCheckboxVerticallyStart()
        {
            checkbox.VerticalOptions = LayoutOptions.Start;
            labelComponent.VerticalOptions = LayoutOptions.Start;
            labelComponent.VerticalTextAlignment = TextAlignment.Start;

            // Only Android gets the label lifted by 4 units; other platforms keep whatever margin
            // the label already has.
            if (Device.RuntimePlatform == Device.Android)
            {
                labelComponent.Margin = new Thickness(0, -4, 0, 0);
            }
        }

        /// <summary>
        /// Adds up the Text lengths of all spans, so a string with no spans counts as 0 and always
        /// ends up centered.
        /// </summary>
        private int CalculateTextLengthOfFormattedString(FormattedString formattedText)
        {
            var length = 0;
            if (formattedText.Spans != null && formattedText.Spans.Any())
            {
                foreach (Span span in formattedText.Spans)
                {
                    length = length + span.Text.Length;
                }
            }

            return length;
        }

        private int CalculateApproximateNumberofCharactersInaLine()
        {
            // Any orientation other than Landscape, including portrait or an unknown value, is
            // treated as portrait below.
            var currentOrientation = Services.ByServices.Essentials.DeviceDisplay.MainDisplayInfo.Orientation;

            // Every idiom that is not a phone (tablet, desktop and so on) gets the larger limits:
            // 100 in portrait and 160 in landscape.
            if (Device.Idiom != TargetIdiom.Phone)
            {
                return currentOrientation != DisplayOrientation.Landscape ? 100 : 160;
            }

            return currentOrientation != DisplayOrientation.Landscape ? 75 : 120;

        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// Two-way, so a toggle in the view can be written back to the bound source; a change
        /// repaints the colors through OnPropertyChanged.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(
            nameof(IsChecked),
            typeof(bool),
            typeof(CheckboxComponent),
            false, 
            BindingMode.TwoWay);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text),
            typeof(string),
            typeof(CheckboxComponent),
            string.Empty,
            BindingMode.Default);

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
            nameof(TextColor),
            typeof(Color),
            typeof(CheckboxComponent),
            Color.FromHex(BaseControl.BaseTheme[ThemeColor.CardColorBrightness]),
            BindingMode.OneWay,
            propertyChanged: (bindable, _, newval) =>
            {
                var uiControl = (CheckboxComponent)bindable;

                if (newval is Color color)
                {
                    // The color is forwarded only while the component is neither read-only nor
                    // mandatory; otherwise the label keeps the color set by UpdateCheckboxColors.
                    if (!uiControl.IsReadOnly && !uiControl.IsMandatory)
                    {
                        uiControl.labelComponent.TextColor = color;
                    }
                }
            });

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        /// <summary>
        /// A change to Color only shows while the box is checked, as UpdateCheckboxColors decides.
        /// </summary>
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(
            nameof(Color),
            typeof(Color),
            typeof(CheckboxComponent),
            ThemeColor.PrimaryColor.ToFormsColor(),
            BindingMode.OneWay);

        public TextType TextType
        {
            get { return (TextType)GetValue(TextTypeProperty); }
            set { SetValue(TextTypeProperty, value); }
        }

        public static readonly BindableProperty TextTypeProperty = BindableProperty.Create(
            nameof(TextType),
            typeof(TextType),
            typeof(CheckboxComponent),
            TextType.Text,
            BindingMode.OneWay);

        public ICommand CheckedCommand
        {
            get { return (ICommand)GetValue(CheckedCommandProperty); }
            set { SetValue(CheckedCommandProperty, value); }
        }

        public static readonly BindableProperty CheckedCommandProperty = BindableProperty.Create(
            nameof(CheckedCommand),
            typeof(ICommand),
            typeof(CheckboxComponent),
            default(ICommand),
            BindingMode.OneWay);

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        /// <summary>
        /// Setting this to true greys out the checkbox and the label and disables the whole
        /// component.
        /// </summary>
        public static readonly BindableProperty IsReadOnlyProperty = BindableProperty.Create(
            nameof(IsReadOnly),
            typeof(bool),
            typeof(CheckboxComponent),
            false,
            BindingMode.OneWay);

        public object CheckedCommandParameter
        {
            get { return (object)GetValue(CheckedCommandParameterProperty); }
            set { SetValue(CheckedCommandParameterProperty, value); }
        }

        public static readonly BindableProperty CheckedCommandParameterProperty = BindableProperty.Create(
            nameof(CheckedCommandParameter),
            typeof(object),
            typeof(CheckboxComponent),
            default(object),
            BindingMode.OneWay);

        public LabelPosition TextPosition
        {
            get { return (LabelPosition)GetValue(TextPositionProperty); }
            set { SetValue(TextPositionProperty, value); }
        }

        public static readonly BindableProperty TextPositionProperty = BindableProperty.Create(
            nameof(TextPosition),
            typeof(LabelPosition),
            typeof(CheckboxComponent),
            LabelPosition.Trailing,
            BindingMode.OneWay);

        public LayoutOptions HorizontalOptions
        {
            get { return (LayoutOptions)GetValue(HorizontalOptionsPorperty); }
            set { SetValue(HorizontalOptionsPorperty, value); }
        }

        public static readonly BindableProperty HorizontalOptionsPorperty = BindableProperty.Create(
            nameof(HorizontalOptions),
            typeof(LayoutOptions),
            typeof(CheckboxComponent),
            LayoutOptions.Start,
            BindingMode.OneWayToSource);

        public bool IsMandatory
        {
            get { return (bool)GetValue(IsMandatoryProperty); }
            set { SetValue(IsMandatoryProperty, value); }
        }

        /// <summary>
        /// The mandatory marker follows this value only on change, through OnPropertyChanged and
        /// SetMandatory.
        /// </summary>
        public static readonly BindableProperty IsMandatoryProperty = BindableProperty.Create(
            nameof(IsMandatory),
            typeof(bool),
            typeof(CheckboxComponent),
            false,
            BindingMode.TwoWay);


        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(
            nameof(FontSize),
            typeof(double),
            typeof(CheckboxComponent),
            14.0,
            BindingMode.OneWay);

        public FontAttributes FontAttributes
        {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }

        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(
            nameof(FontAttributes),
            typeof(FontAttributes),
            typeof(CheckboxComponent),
            FontAttributes.None,
            BindingMode.OneWay,
            propertyChanged: (bindable, oldVal, newval) =>
            {
                // Despite its name, this local holds the component itself; the font attributes are
                // passed on to its inner label.
                var labelComponent = (CheckboxComponent)bindable;

                if (newval is FontAttributes fontAttributes)
                {
                    labelComponent.labelComponent.FontAttributes = fontAttributes;
                }
            });

        /// <summary>
        /// Only the inner checkbox is flipped here; the colors follow through the IsChecked change
        /// handling.
        /// </summary>
        void CheckBoxLayout_Tapped(object sender, System.EventArgs e)
        {
            checkbox.IsChecked = !checkbox.IsChecked;
        }
    }
}
