/*
 * Declares the bindable properties that the library's buttons share: text styling, an optional
 * icon with its size and fill colour, a background colour, a read-only flag, and tap and
 * long-press commands with their parameters. Each property pairs a static BindableProperty with a
 * CLR wrapper that only calls GetValue or SetValue. Values set in XAML, through bindings or in
 * code therefore all land in the same store. The class holds no logic of its own, and the defaults
 * come from the Create calls.
 */
using System.Windows.Input;
using LorleVo.Enums;
using LorleVo.Utils;
using Xamarin.Forms;

namespace LorleVo.Components.ButtonControl
{
    /// <summary>
    /// Base of the library's buttons. The properties are bindable: each button copies them onto
    /// its inner views in OnPropertyChanged, and its XAML binds the tap (and long press) to the
    /// commands.
    /// </summary>
    public class ButtonBaseComponent : BaseBYContentView
    {
        /// <summary>
        /// Defaults to false. This class only stores the flag and never acts on it itself.
        /// </summary>
        public static readonly BindableProperty IsReadOnlyProperty =
            BindableProperty.Create(nameof(IsReadOnly), typeof(bool), typeof(ButtonBaseComponent), false);

        /// <summary>
        /// Null by default, until a value or binding supplies one.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ButtonBaseComponent), null);

        /// <summary>
        /// Color.Default leaves the platform's own text colour in place until one is set.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ButtonBaseComponent), Color.Default);

        /// <summary>
        /// Defaults to 14.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(ButtonBaseComponent), 14d);

        /// <summary>
        /// Buttons are bold unless FontAttribute is set to something else, such as
        /// FontAttributes.None.
        /// </summary>
        public static readonly BindableProperty FontAttributeProperty =
            BindableProperty.Create(nameof(FontAttribute), typeof(FontAttributes), typeof(ButtonBaseComponent), FontAttributes.Bold);

        public static readonly BindableProperty CharacterSpacingProperty =
            BindableProperty.Create(nameof(CharacterSpacing), typeof(double), typeof(ButtonBaseComponent), 0d);

        /// <summary>
        /// Only a flag: nothing here changes the case of Text, so upper-casing is left to whatever
        /// reads this value.
        /// </summary>
        public static readonly BindableProperty IsAllCapsProperty =
            BindableProperty.Create(nameof(IsAllCaps), typeof(bool), typeof(ButtonBaseComponent), false);

        /// <summary>
        /// The icon is held as a string rather than an ImageSource, and it is null by default.
        /// </summary>
        public static readonly BindableProperty IconSourceProperty =
            BindableProperty.Create(nameof(IconSource), typeof(string), typeof(ButtonBaseComponent), null);

        public static readonly BindableProperty IconFillColorProperty =
            BindableProperty.Create(nameof(IconFillColor), typeof(Color), typeof(ButtonBaseComponent), Color.Default);

        /// <summary>
        /// Height and width both default to 24, which gives a 24 by 24 icon unless either one is
        /// overridden.
        /// </summary>
        public static readonly BindableProperty IconHeightRequestProperty =
            BindableProperty.Create(nameof(IconHeightRequest), typeof(double), typeof(ButtonBaseComponent), 24d);

        public static readonly BindableProperty IconWidthRequestProperty =
            BindableProperty.Create(nameof(IconWidthRequest), typeof(double), typeof(ButtonBaseComponent), 24d);

        /// <summary>
        /// The default is computed once, when the static field is initialised:
        /// ThemeColor.ButtonColor is converted by ToFormsColor. That single value then becomes the
        /// default for every button that leaves Color unset.
        /// </summary>
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(ButtonBaseComponent), ThemeColor.ButtonColor.ToFormsColor());

        /// <summary>
        /// Both commands default to null. Each has a parameter property that is kept beside it, for
        /// example TappedCommandParameter alongside TappedCommand.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(ButtonBaseComponent), null);

        public static readonly BindableProperty TappedCommandParameterProperty =
            BindableProperty.Create(nameof(TappedCommandParameter), typeof(object), typeof(ButtonBaseComponent), null);

        public static readonly BindableProperty LongPressedCommandProperty =
            BindableProperty.Create(nameof(LongPressedCommand), typeof(ICommand), typeof(ButtonBaseComponent), null);

        public static readonly BindableProperty LongPressedCommandParameterProperty =
            BindableProperty.Create(nameof(LongPressedCommandParameter), typeof(object), typeof(ButtonBaseComponent), null);

        public bool IsReadOnly
        {
            // The wrapper adds no logic: reading goes straight to the bindable store, so a value
            // that arrives through a binding is seen here as well.
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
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

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public FontAttributes FontAttribute
        {
            get => (FontAttributes)GetValue(FontAttributeProperty);
            set => SetValue(FontAttributeProperty, value);
        }

        public double CharacterSpacing
        {
            get => (double)GetValue(CharacterSpacingProperty);
            set => SetValue(CharacterSpacingProperty, value);
        }

        public bool IsAllCaps
        {
            get => (bool)GetValue(IsAllCapsProperty);
            set => SetValue(IsAllCapsProperty, value);
        }

        public string IconSource
        {
            get => (string)GetValue(IconSourceProperty);
            set => SetValue(IconSourceProperty, value);
        }

        public Color IconFillColor
        {
            get => (Color)GetValue(IconFillColorProperty);
            set => SetValue(IconFillColorProperty, value);
        }

        public double IconHeightRequest
        {
            get => (double)GetValue(IconHeightRequestProperty);
            set => SetValue(IconHeightRequestProperty, value);
        }

        public double IconWidthRequest
        {
            get => (double)GetValue(IconWidthRequestProperty);
            set => SetValue(IconWidthRequestProperty, value);
        }

        public Color Color
        {
            // The property shares its name with its type, so inside this class the word Color
            // refers to the property or to the type depending on where it is used.
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public ICommand TappedCommand
        {
            get => (ICommand)GetValue(TappedCommandProperty);
            set => SetValue(TappedCommandProperty, value);
        }

        public object TappedCommandParameter
        {
            // No cast is needed because the parameter is typed object, so any value that is set or
            // bound comes back exactly as it was stored.
            get => GetValue(TappedCommandParameterProperty);
            set => SetValue(TappedCommandParameterProperty, value);
        }

        public ICommand LongPressedCommand
        {
            get => (ICommand)GetValue(LongPressedCommandProperty);
            set => SetValue(LongPressedCommandProperty, value);
        }

        public object LongPressedCommandParameter
        {
            get => GetValue(LongPressedCommandParameterProperty);
            set => SetValue(LongPressedCommandParameterProperty, value);
        }
    }
}
