/*
 * Declares the dropdown's public bindable properties and its item type. Each property is a
 * BindableProperty with a CLR wrapper that only calls GetValue/SetValue, so values can come from
 * code, bindings or styles. The layout in InitializeComponent binds its child views to these
 * properties by name, with this control as the source. Renaming a property therefore also requires
 * changing those string paths. SelectedItem is the only property with a change callback:
 * OnSelectedItemChanged refreshes the box's text and runs SelectionChangedCommand.
 */
using System.Diagnostics.CodeAnalysis;
using System.Collections.ObjectModel;
using System.Windows.Input;
using LorleVo.Enums;
using Xamarin.Forms;

namespace LorleVo.Components
{
    public partial class DropdownButtonComponent : BaseBYContentView
    {
        /// <summary>
        /// Item type the picker lists. The picker's ItemDisplayBinding of "Text" makes it show
        /// Text, and the selected item's Text becomes the box's text.
        /// </summary>
        public class BaseDropdownItem
        {
            public BaseDropdownItem(string text)
            {
                this.Text = text;
            }

            /// <summary>
            /// Set only by the constructor, so an item's label is fixed once the item is created.
            /// </summary>
            public string Text { get; private set; }
        }

        /// <summary>
        /// Bound to the picker's ItemsSource. It is null by default, so the picker has nothing to
        /// list until a collection is assigned.
        /// </summary>
        public static readonly BindableProperty ItemsProperty =
         BindableProperty.Create(nameof(Items),
             typeof(ObservableCollection<BaseDropdownItem>), typeof(DropdownButtonComponent), null);

        /// <summary>
        /// TwoWay because the picker writes its choice back here through its own TwoWay binding.
        /// Each real change, whether from the picker or from code, calls OnSelectedItemChanged;
        /// setting the same value again does not.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
         BindableProperty.Create(nameof(SelectedItem),
             typeof(BaseDropdownItem),typeof(DropdownButtonComponent), null, BindingMode.TwoWay,
             propertyChanged: (bindable, oldValue, newValue) => ((DropdownButtonComponent)bindable).OnSelectedItemChanged());

        /// <summary>
        /// The empty-string default matters: a DataTrigger on the icon compares IconSource with ""
        /// and hides the icon, so an unset icon takes no room in its Auto column.
        /// </summary>
        public static readonly BindableProperty IconSourceProperty =
         BindableProperty.Create(nameof(IconSource),
             typeof(string), typeof(DropdownButtonComponent), string.Empty);

        /// <summary>
        /// Leading keeps the icon in column 0 before the text. Trailing moves it to column 3, after
        /// the arrow. None puts it back in column 0 and hides it.
        /// </summary>
        public static readonly BindableProperty IconPositionProperty =
         BindableProperty.Create(nameof(IconPosition),
             typeof(Position), typeof(DropdownButtonComponent), Position.Leading);

        /// <summary>
        /// Applied as the main label's horizontal text alignment.
        /// </summary>
        public static readonly BindableProperty TextPositionProperty =
         BindableProperty.Create(nameof(TextPosition),
             typeof(TextAlignment), typeof(DropdownButtonComponent), TextAlignment.Start);

        public static readonly BindableProperty HintTextProperty =
         BindableProperty.Create(nameof(HintText),
             typeof(string), typeof(DropdownButtonComponent), string.Empty);

        /// <summary>
        /// In the layout, ErrorText is only read by the hint line's trigger, which hides that line
        /// when both HintText and ErrorText are "".
        /// </summary>
        public static readonly BindableProperty ErrorTextProperty =
         BindableProperty.Create(nameof(ErrorText),
             typeof(string), typeof(DropdownButtonComponent), string.Empty);

        public static readonly BindableProperty HeaderTextProperty =
         BindableProperty.Create(nameof(HeaderText),
             typeof(string), typeof(DropdownButtonComponent), string.Empty);

        /// <summary>
        /// Tints both the leading or trailing icon and the down arrow. All ThemeColor values reach
        /// the views through byColorConverter.
        /// </summary>
        public static readonly BindableProperty IconFillColorProperty =
         BindableProperty.Create(nameof(IconFillColor),
             typeof(ThemeColor), typeof(DropdownButtonComponent),ThemeColor.AccentColorBrightness);

        /// <summary>
        /// Background of the framed box. While ReadOnly is true, a trigger replaces it with the
        /// "disabledColor" resource.
        /// </summary>
        public static readonly BindableProperty ColorProperty =
         BindableProperty.Create(nameof(Color),
             typeof(ThemeColor), typeof(DropdownButtonComponent), ThemeColor.AccentColor);

        public static readonly BindableProperty TextColorProperty =
         BindableProperty.Create(nameof(TextColor),
             typeof(ThemeColor), typeof(DropdownButtonComponent), ThemeColor.AccentColorBrightness);

        /// <summary>
        /// Receives the new SelectedItem, which is null when the selection is cleared. It runs only
        /// when CanExecute returns true.
        /// </summary>
        public static readonly BindableProperty SelectionChangedCommandProperty =
         BindableProperty.Create(nameof(SelectionChangedCommand),
             typeof(ICommand), typeof(DropdownButtonComponent));

        /// <summary>
        /// Inverted into the grid's IsEnabled, so true disables every child, the picker included.
        /// </summary>
        public static readonly BindableProperty ReadOnlyProperty =
         BindableProperty.Create(nameof(ReadOnly),
             typeof(bool), typeof(DropdownButtonComponent), false);

        /// <summary>
        /// Binds the visibility of the "*" label placed after the header caption.
        /// </summary>
        public static readonly BindableProperty MandatoryProperty =
         BindableProperty.Create(nameof(Mandatory),
             typeof(bool), typeof(DropdownButtonComponent), false);

        public ObservableCollection<BaseDropdownItem> Items
        {
            get => (ObservableCollection<BaseDropdownItem>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public BaseDropdownItem SelectedItem
        {
            get => (BaseDropdownItem)GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public string IconSource
        {
            get => (string)GetValue(IconSourceProperty);
            set => SetValue(IconSourceProperty, value);
        }

        public Position IconPosition
        {
            get => (Position)GetValue(IconPositionProperty);
            set => SetValue(IconPositionProperty, value);
        }

        public TextAlignment TextPosition
        {
            get => (TextAlignment)GetValue(TextPositionProperty);
            set => SetValue(TextPositionProperty, value);
        }

        public string HintText
        {
            get => (string)GetValue(HintTextProperty);
            set => SetValue(HintTextProperty, value);
        }

        public string ErrorText
        {
            get => (string)GetValue(ErrorTextProperty);
            set => SetValue(ErrorTextProperty, value);
        }

        public string HeaderText
        {
            get => (string)GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        public ThemeColor IconFillColor
        {
            get => (ThemeColor)GetValue(IconFillColorProperty);
            set => SetValue(IconFillColorProperty, value);
        }

        public ThemeColor Color
        {
            get => (ThemeColor)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public ThemeColor TextColor
        {
            get => (ThemeColor)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public ICommand SelectionChangedCommand
        {
            get => (ICommand)GetValue(SelectionChangedCommandProperty);
            set => SetValue(SelectionChangedCommandProperty, value);
        }

        public bool ReadOnly
        {
            get => (bool)GetValue(ReadOnlyProperty);
            set => SetValue(ReadOnlyProperty, value);
        }

        public bool Mandatory
        {
            get => (bool)GetValue(MandatoryProperty);
            set => SetValue(MandatoryProperty, value);
        }
    }
}
