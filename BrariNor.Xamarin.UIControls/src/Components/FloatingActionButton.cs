/*
 * Builds a floating button from a Frame holding a horizontal stack of an icon and a label. Each
 * bindable property copies its new value straight into the child views from its change callback,
 * with no bindings. Because callbacks fire only on a change, the constructor's initial settings
 * must match the property defaults. IsReadOnly only dims the button; OnTapped itself refuses to
 * run the command while it is set.
 */
using System;
using System.Windows.Input;
using LorleVo.BaseControls;
using LorleVo.Enums;
using Xamarin.Forms;

namespace LorleVo.Components
{
    /// <summary>
    /// The round button inside FloatingActionButtonComponent: its Type shows the icon, the text or
    /// both; a tap runs ClickedCommand unless IsReadOnly.
    /// </summary>
    public class FloatingActionButton : Frame
    {
        /// <summary>
        /// BYSvgCachedImage receives the string directly as its Source.
        /// </summary>
        public static readonly BindableProperty IconSourceProperty =
            BindableProperty.Create(nameof(IconSource), typeof(string), typeof(FloatingActionButton), null,
                propertyChanged: (bindable, oldValue, newValue) => ((FloatingActionButton)bindable).icon.Source = (string)newValue);

        /// <summary>
        /// With the Color.Default default the callback never runs, so the icon keeps its own
        /// untinted color until a color is set.
        /// </summary>
        public static readonly BindableProperty IconColorProperty =
            BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(FloatingActionButton), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((FloatingActionButton)bindable).icon.ImageColor = (Color)newValue);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(FloatingActionButton), null,
                propertyChanged: (bindable, oldValue, newValue) => ((FloatingActionButton)bindable).label.Text = (string)newValue);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(FloatingActionButton), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((FloatingActionButton)bindable).label.TextColor = (Color)newValue);

        /// <summary>
        /// Calls ShowType only when the value changes. The default Icon state is therefore set up
        /// by the constructor, not by ShowType.
        /// </summary>
        public static readonly BindableProperty TypeProperty =
            BindableProperty.Create(nameof(Type), typeof(FloatingActionButtonTypeEnum), typeof(FloatingActionButton), FloatingActionButtonTypeEnum.Icon,
                propertyChanged: (bindable, oldValue, newValue) => ((FloatingActionButton)bindable).ShowType());

        /// <summary>
        /// Only changes Opacity, using the two opacity constants. Taps still arrive, which is why
        /// OnTapped checks IsReadOnly itself.
        /// </summary>
        public static readonly BindableProperty IsReadOnlyProperty =
            BindableProperty.Create(nameof(IsReadOnly), typeof(bool), typeof(FloatingActionButton), false,
                propertyChanged: (bindable, oldValue, newValue) => ((FloatingActionButton)bindable).Opacity =
                    (bool)newValue ? Constants.DISABLE_OPACITY : Constants.ENABLE_OPACITY);

        public static readonly BindableProperty ClickedCommandProperty =
            BindableProperty.Create(nameof(ClickedCommand), typeof(ICommand), typeof(FloatingActionButton), null);

        /// <summary>
        /// Passed unchanged to both CanExecute and Execute.
        /// </summary>
        public static readonly BindableProperty ClickedCommandParameterProperty =
            BindableProperty.Create(nameof(ClickedCommandParameter), typeof(object), typeof(FloatingActionButton), null);

        private readonly BYSvgCachedImage icon;
        private readonly Label label;

        public FloatingActionButton()
        {
            icon = new BYSvgCachedImage { HeightRequest = 24, WidthRequest = 24, VerticalOptions = LayoutOptions.Center };
            // Starts hidden so the first look matches the default Type of Icon, which never
            // reaches ShowType.
            label = new Label { FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center, IsVisible = false };
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 8,
                HorizontalOptions = LayoutOptions.Center,
                Children = { icon, label }
            };
            // Padding 16 on each side of the 56 height leaves 56 - 2 × 16 = 24, exactly the icon's
            // height.
            Padding = 16;
            // A radius of half the 56 height rounds the ends fully: an icon-only button is a 56
            // circle, and a wider one with text becomes a pill.
            CornerRadius = 28;
            MinimumWidthRequest = 56;
            HeightRequest = 56;

            // The recognizer sits on the frame itself, so a tap on the padding counts as well as a
            // tap on the icon or text.
            var tap = new TapGestureRecognizer();
            tap.Tapped += OnTapped;
            GestureRecognizers.Add(tap);
        }

        public string IconSource
        {
            get => (string)GetValue(IconSourceProperty);
            set => SetValue(IconSourceProperty, value);
        }

        public Color IconColor
        {
            get => (Color)GetValue(IconColorProperty);
            set => SetValue(IconColorProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public FloatingActionButtonTypeEnum Type
        {
            get => (FloatingActionButtonTypeEnum)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public ICommand ClickedCommand
        {
            get => (ICommand)GetValue(ClickedCommandProperty);
            set => SetValue(ClickedCommandProperty, value);
        }

        public object ClickedCommandParameter
        {
            get => GetValue(ClickedCommandParameterProperty);
            set => SetValue(ClickedCommandParameterProperty, value);
        }

        /// <summary>
        /// Icon shows only the icon, Text shows only the label, and any other value shows both.
        /// </summary>
        private void ShowType()
        {
            icon.IsVisible = Type != FloatingActionButtonTypeEnum.Text;
            label.IsVisible = Type != FloatingActionButtonTypeEnum.Icon;
        }

        private void OnTapped(object sender, EventArgs e)
        {
            // IsReadOnly is checked before the command. A null command or a false CanExecute also
            // skips the tap without error.
            if (!IsReadOnly && ClickedCommand?.CanExecute(ClickedCommandParameter) == true)
            {
                ClickedCommand.Execute(ClickedCommandParameter);
            }
        }
    }
}
