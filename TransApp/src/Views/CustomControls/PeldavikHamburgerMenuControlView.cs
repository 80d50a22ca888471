/*
 * Draws a side menu as a horizontal strip of two parts: a 280-wide panel holding a ListView of
 * menu items, and a 40% opaque black backdrop that takes the remaining width. ControlIsPresented
 * shows or hides the whole view. A tap on the backdrop or on an item sets it back to false, and
 * because the property binds two-way by default, that close reaches the bound source.
 * ControlMenuItemsSource feeds the list directly, and CreateMenuCell builds each row from the
 * item's ImageSource, MenuItem and AutomationID.
 */
using System.Collections;
using System.Windows.Input;
using TransApp.Base.Enums;
using Xamarin.Forms;

namespace TransApp.Views.CustomControls
{
    /// <summary>
    /// Side menu drawn over the page: a dimmed backdrop (tap closes) and a panel listing the menu
    /// items (IHamburgerMenuItem: ImageSource, MenuItem, AutomationID). A tap hands the
    /// ItemTappedEventArgs to ItemTappedCommand and closes the menu.
    /// </summary>
    public class PeldavikHamburgerMenuControlView : ContentView
    {
        /// <summary>
        /// The change handler copies the value into IsVisible. It does not fire for the false
        /// default, which is why the constructor hides the view itself.
        /// </summary>
        public static readonly BindableProperty ControlIsPresentedProperty =
            BindableProperty.Create(nameof(ControlIsPresented), typeof(bool), typeof(PeldavikHamburgerMenuControlView), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((PeldavikHamburgerMenuControlView)b).IsVisible = (bool)n);

        public static readonly BindableProperty ControlMenuItemsSourceProperty =
            BindableProperty.Create(nameof(ControlMenuItemsSource), typeof(IEnumerable), typeof(PeldavikHamburgerMenuControlView),
                propertyChanged: (b, o, n) => ((PeldavikHamburgerMenuControlView)b).menuList.ItemsSource = (IEnumerable)n);

        public static readonly BindableProperty ItemTappedCommandProperty =
            BindableProperty.Create(nameof(ItemTappedCommand), typeof(ICommand), typeof(PeldavikHamburgerMenuControlView));

        public bool ControlIsPresented
        {
            get => (bool)GetValue(ControlIsPresentedProperty);
            set => SetValue(ControlIsPresentedProperty, value);
        }

        public IEnumerable ControlMenuItemsSource
        {
            get => (IEnumerable)GetValue(ControlMenuItemsSourceProperty);
            set => SetValue(ControlMenuItemsSourceProperty, value);
        }

        public ICommand ItemTappedCommand
        {
            get => (ICommand)GetValue(ItemTappedCommandProperty);
            set => SetValue(ItemTappedCommandProperty, value);
        }

        /// <summary>Right puts the panel on the right edge, with the backdrop to its left.</summary>
        public HamburgerMenuAlignment ControlPanelAlignment
        {
            // Write-only: clears the strip and re-adds the same panel and backdrop, putting the
            // panel first for Left or any value other than Right.
            set
            {
                layout.Children.Clear();
                layout.Children.Add(value == HamburgerMenuAlignment.Right ? backdrop : panel);
                layout.Children.Add(value == HamburgerMenuAlignment.Right ? panel : backdrop);
            }
        }
        public Color ControlMenuBackgroundColor { set => panel.BackgroundColor = value; }
        /// <summary>
        /// Text colour, font size and font family are read each time CreateMenuCell builds a cell,
        /// so a change applies to rows created afterwards, not to rows already built.
        /// </summary>
        public Color ControlMenuItemTextColor { get; set; } = Color.Black;
        public double ControlMenuItemFontSize { get; set; } = 16;
        public string ControlMenuItemFontFamily { get; set; }
        /// <summary>
        /// Truncated to int for ListView.RowHeight, so 44.7 becomes 44.
        /// </summary>
        public double ControlMenuItemHeight { set => menuList.RowHeight = (int)value; }

        private readonly ListView menuList;
        private readonly StackLayout panel;
        private readonly BoxView backdrop;
        private readonly StackLayout layout;

        public PeldavikHamburgerMenuControlView()
        {
            IsVisible = false;
            menuList = new ListView
            {
                SeparatorVisibility = SeparatorVisibility.None,
                AutomationId = "AID_HamburgerMenu_List",
                ItemTemplate = new DataTemplate(CreateMenuCell)
            };
            menuList.ItemTapped += MenuList_ItemTapped;

            panel = new StackLayout { WidthRequest = 280, Padding = new Thickness(0, 20, 0, 0), Children = { menuList } };
            backdrop = new BoxView { Color = Color.Black, Opacity = 0.4, HorizontalOptions = LayoutOptions.FillAndExpand, AutomationId = "AID_HamburgerMenu_Close" };
            backdrop.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => ControlIsPresented = false) });

            layout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
            // Must come after panel, backdrop and layout are created, since the setter adds them
            // to layout; this sets the default Left order.
            ControlPanelAlignment = HamburgerMenuAlignment.Left;
            Content = layout;
        }

        private Cell CreateMenuCell()
        {
            var icon = new Image { WidthRequest = 24, HeightRequest = 24, VerticalOptions = LayoutOptions.Center };
            icon.SetBinding(Image.SourceProperty, "ImageSource");
            var label = new Label
            {
                TextColor = ControlMenuItemTextColor,
                FontSize = ControlMenuItemFontSize,
                FontFamily = ControlMenuItemFontFamily,
                VerticalTextAlignment = TextAlignment.Center
            };
            label.SetBinding(Label.TextProperty, "MenuItem");
            var row = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(15, 0), Spacing = 15, Children = { icon, label } };
            row.SetBinding(AutomationIdProperty, "AutomationID");
            return new ViewCell { View = row };
        }

        /// <summary>
        /// Closes the menu first, then passes the whole ItemTappedEventArgs to the command, so the
        /// command reads the tapped item from its Item property. With no command, or one whose
        /// CanExecute is false, the tap only closes the menu.
        /// </summary>
        private void MenuList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ControlIsPresented = false;
            if (ItemTappedCommand?.CanExecute(e) == true)
            {
                ItemTappedCommand.Execute(e);
            }
        }
    }
}
