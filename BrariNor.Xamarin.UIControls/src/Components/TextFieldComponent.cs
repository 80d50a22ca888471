/*
 * Code-behind of a text field: bindable properties whose change callbacks write straight into the
 * named child views, plus OnTextChanged, which keeps the header label and character counter in
 * step with Text and forwards each change to TextChangedCommand. The constructor first runs
 * InitializeComponent, then binds the entry's placeholder to HeaderText and forwards the entry's
 * Unfocused event. It ends by calling OnTextChanged once, so the header and counter are correct
 * before any text is set. Callbacks that touch EntryField or BottomBorder expect those views to
 * exist already.
 */
using System;
using System.Windows.Input;
using LorleVo.CustomRenderer;
using LorleVo.Enums;
using Xamarin.Forms;

namespace LorleVo.Components
{
    /// <summary>
    /// Text field: the header floats above the entry once there is text, the underline shows for
    /// the Underline type, the counter shows the length against MaxLength.
    /// </summary>
    public partial class TextFieldComponent
    {
        /// <summary>
        /// Binds two-way by default; each change, from either side, runs OnTextChanged.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(TextFieldComponent), null, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((TextFieldComponent)bindable).OnTextChanged());

        public static readonly BindableProperty HeaderTextProperty =
            BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(TextFieldComponent), null);

        public static readonly BindableProperty IsMandatoryProperty =
            BindableProperty.Create(nameof(IsMandatory), typeof(bool), typeof(TextFieldComponent), false);

        public static readonly BindableProperty CounterLabelIsEnforcedProperty =
            BindableProperty.Create(nameof(CounterLabelIsEnforced), typeof(bool), typeof(TextFieldComponent), false);

        public static readonly BindableProperty AbbreviationProperty =
            BindableProperty.Create(nameof(Abbreviation), typeof(string), typeof(TextFieldComponent), "tf");

        public static readonly BindableProperty KeyboardTypeProperty =
            BindableProperty.Create(nameof(KeyboardType), typeof(KeyboardType), typeof(TextFieldComponent), KeyboardType.Default);

        public static readonly BindableProperty TextChangedCommandProperty =
            BindableProperty.Create(nameof(TextChangedCommand), typeof(ICommand), typeof(TextFieldComponent), null);

        /// <summary>
        /// Copied into EntryField on each change. The default false is never pushed, because
        /// callbacks do not run for a default value.
        /// </summary>
        public static readonly BindableProperty IsReadOnlyProperty =
            BindableProperty.Create(nameof(IsReadOnly), typeof(bool), typeof(TextFieldComponent), false,
                propertyChanged: (bindable, oldValue, newValue) => ((TextFieldComponent)bindable).EntryField.IsReadOnly = (bool)newValue);

        /// <summary>
        /// Only Underline shows BottomBorder; any other TextFieldType hides it. As with the other
        /// properties, the default does not run the callback.
        /// </summary>
        public static readonly BindableProperty ControlTypeProperty =
            BindableProperty.Create(nameof(ControlType), typeof(TextFieldType), typeof(TextFieldComponent), TextFieldType.Underline,
                propertyChanged: (bindable, oldValue, newValue) => ((TextFieldComponent)bindable).BottomBorder.IsVisible = (TextFieldType)newValue == TextFieldType.Underline);

        public static readonly BindableProperty HorizontalTextAlignmentProperty =
            BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(TextFieldComponent), TextAlignment.Start,
                propertyChanged: (bindable, oldValue, newValue) => ((TextFieldComponent)bindable).EntryField.HorizontalTextAlignment = (TextAlignment)newValue);

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(TextFieldComponent), 14d,
                propertyChanged: (bindable, oldValue, newValue) => ((TextFieldComponent)bindable).EntryField.FontSize = (double)newValue);

        /// <summary>
        /// The constructor uses EntryField right after InitializeComponent, so these child views
        /// must be assigned by then.
        /// </summary>
        private TextFieldComponent BYTextField;
        private Grid ParentGrid;
        private Grid EntryGrid;
        private Label HeaderLabel;
        private CustomEntry EntryField;
        private BoxView BottomBorder;
        private Label HintOrErrorLabel;
        private Label CharacterHelperLabel;

        public TextFieldComponent()
        {
            InitializeComponent();
            // While Text is empty, the header text serves as the placeholder; once text exists,
            // OnTextChanged shows HeaderLabel instead.
            EntryField.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(HeaderText), source: this));
            // Re-raised with this component as the sender, not the inner entry.
            EntryField.Unfocused += (sender, e) => OnUnfocussed?.Invoke(this, e);
            // Text starts as null, and a default value raises no change, so this call hides the
            // header and sets the counter to "0/" plus MaxLength.
            OnTextChanged();
        }

        /// <summary>
        /// Raised when the entry loses focus.
        /// </summary>
        public event EventHandler<FocusEventArgs> OnUnfocussed;

        /// <summary>
        /// A plain property, not a bindable one, so bindings cannot target it.
        /// </summary>
        public object Context { get; set; }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string HeaderText
        {
            get => (string)GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        public bool IsMandatory
        {
            get => (bool)GetValue(IsMandatoryProperty);
            set => SetValue(IsMandatoryProperty, value);
        }

        public bool CounterLabelIsEnforced
        {
            get => (bool)GetValue(CounterLabelIsEnforcedProperty);
            set => SetValue(CounterLabelIsEnforcedProperty, value);
        }

        public string Abbreviation
        {
            get => (string)GetValue(AbbreviationProperty);
            set => SetValue(AbbreviationProperty, value);
        }

        public KeyboardType KeyboardType
        {
            get => (KeyboardType)GetValue(KeyboardTypeProperty);
            set => SetValue(KeyboardTypeProperty, value);
        }

        public ICommand TextChangedCommand
        {
            get => (ICommand)GetValue(TextChangedCommandProperty);
            set => SetValue(TextChangedCommandProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public TextFieldType ControlType
        {
            get => (TextFieldType)GetValue(ControlTypeProperty);
            set => SetValue(ControlTypeProperty, value);
        }

        public TextAlignment HorizontalTextAlignment
        {
            get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty);
            set => SetValue(HorizontalTextAlignmentProperty, value);
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        private void OnTextChanged()
        {
            // Skips the update if Text changes while EntryField is still null; the constructor's
            // own call sets the display later.
            if (EntryField == null)
            {
                return;
            }

            // Null text counts as 0. For example, "abc" with MaxLength 10 shows the header and the
            // counter "3/10".
            var length = Text?.Length ?? 0;
            HeaderLabel.IsVisible = length > 0;
            CharacterHelperLabel.Text = $"{length}/{EntryField.MaxLength}";
            // The command receives the new Text and runs only when CanExecute returns true; a null
            // command is skipped.
            if (TextChangedCommand?.CanExecute(Text) == true)
            {
                TextChangedCommand.Execute(Text);
            }
        }
    }
}
