/*
 * Extends the Forms label with two bindable properties whose change callbacks push a mapped value
 * into the base Label: OverflowOptions into LineBreakMode, and the library's TextType into the
 * Forms TextType. Callbacks run only when a value changes, so the defaults (None and Text) leave
 * the base label's own settings untouched until a value is set.
 */
using LorleVo.Enums;
using Xamarin.Forms;
using TextType = LorleVo.Enums.TextType;

namespace LorleVo.Components
{
    /// <summary>
    /// The library's label: OverflowOptions sets how text that does not fit ends, TextType
    /// whether the text is plain or HTML.
    /// </summary>
    public class LabelComponent : Label
    {
        public static readonly BindableProperty OverflowOptionsProperty =
            BindableProperty.Create(nameof(OverflowOptions), typeof(TextOverflow), typeof(LabelComponent), TextOverflow.None,
                propertyChanged: (bindable, oldValue, newValue) => ((LabelComponent)bindable).LineBreakMode = ToLineBreakMode((TextOverflow)newValue));

        /// <summary>
        /// Hides Label.TextTypeProperty behind the library's enum; only Text maps to Forms Text,
        /// and every other value gives Html.
        /// </summary>
        public static new readonly BindableProperty TextTypeProperty =
            BindableProperty.Create(nameof(TextType), typeof(TextType), typeof(LabelComponent), TextType.Text,
                propertyChanged: (bindable, oldValue, newValue) => ((Label)bindable).TextType =
                    (TextType)newValue == TextType.Text ? Xamarin.Forms.TextType.Text : Xamarin.Forms.TextType.Html);

        public TextOverflow OverflowOptions
        {
            get => (TextOverflow)GetValue(OverflowOptionsProperty);
            set => SetValue(OverflowOptionsProperty, value);
        }

        public new TextType TextType
        {
            get => (TextType)GetValue(TextTypeProperty);
            set => SetValue(TextTypeProperty, value);
        }

        /// <summary>
        /// Clip breaks at characters and Ellipse truncates at the end; None and any unlisted value
        /// fall through to WordWrap.
        /// </summary>
        private static LineBreakMode ToLineBreakMode(TextOverflow overflow)
        {
            switch (overflow)
            {
                case TextOverflow.Clip: return LineBreakMode.CharacterWrap;
                case TextOverflow.Ellipse: return LineBreakMode.TailTruncation;
                default: return LineBreakMode.WordWrap;
            }
        }
    }
}
