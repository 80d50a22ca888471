/*
 * Builds a bottom navigation bar in code and rebuilds it whenever a property named "Renderer"
 * changes while Items holds at least one entry. A render creates a new root grid with one column
 * per item, up to five. Each column holds an inner grid with a stack of an optional icon and
 * label, plus an optional badge circle. While building, the helper methods share _colIndex,
 * hasTitles and hasIcons, so they must run inside the item loop. A tap walks the built tree again
 * to recolour every column, updates the selection, then executes NavigationItemClickedCommand and
 * raises NavigationItemClicked with the tapped item.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using LorleVo.Models;
using LorleVo.BaseControls;
using LorleVo.Utils;
using LorleVo.Enums;

namespace LorleVo.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomNavigationBarComponent : BaseBYContentView
    {
        /// <summary>
        /// Index of the column currently being built; the helpers read it for colours and
        /// automation ids, so it is incremented only after an item's views are complete.
        /// </summary>
        private int _colIndex;
        /// <summary>
        /// Set once per render from all items; it controls label font size (0 when no item has a
        /// title) and icon margins, and the tap handler reuses it.
        /// </summary>
        private bool hasTitles;
        private bool hasIcons;
        /// <summary>
        /// Replaced by a new grid on every render and then assigned to Content.
        /// </summary>
        private Grid RootLayout;

        public BottomNavigationBarComponent()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Only this property name triggers a rebuild, so changing Items or SelectedIndex alone
            // does not redraw the bar.
            if (propertyName.Equals("Renderer")) 
            {
                // A null or empty Items list leaves the current Content untouched.
                if(Items?.Count > 0 ) 
                {
                    RenderBottomNavigationUi();
                }
            }
        }

        private void RenderBottomNavigationUi()
        {
            // The grid must exist before AddMenuItems fills it, and Content is swapped only once
            // the new tree is complete.
            InitializeGrid();
            AddMenuItems();
            Content = RootLayout;           
        }

        void InitializeGrid()
        {
            // Reset so that a rebuild numbers its columns from 0 again.
            _colIndex = 0;
            // BarBackgroundColor is read only here, so later changes show only after the next
            // render.
            RootLayout = new Grid { BackgroundColor = BarBackgroundColor , VerticalOptions = LayoutOptions.End};
            RootLayout.RowDefinitions.Add(new RowDefinition());
            RootLayout.Padding = new Thickness(0, 6);
        }

        private void AddMenuItems()
        {

            // These flags cover the whole list, so a single titled item makes every label use
            // FontSize.
            hasTitles = Items.Any(x => !string.IsNullOrWhiteSpace(x.Title));
            hasIcons = Items.Any(x => !string.IsNullOrWhiteSpace(x.Icon));
            // The root grid takes the component's AutomationId unless it already has one of its
            // own.
            if(string.IsNullOrWhiteSpace(RootLayout.AutomationId))
            {
                RootLayout.AutomationId = AutomationId;
            }

            foreach (var item in Items)
            {
                // Only indexes 0 to 4 are built; the sixth item returns, so later items never
                // appear, and a SelectedIndex of 5 or more never sets SelectedItem.
                if (_colIndex > 4)
                    return;
                RootLayout.ColumnDefinitions.Add(new ColumnDefinition());
                // Set on each pass with the same value: 50 on iOS, 56 on other platforms.
                RootLayout.HeightRequest = (Device.RuntimePlatform == Device.iOS ? 50 : 56);
                // Two auto rows let the badge sit in row 0 over the top of the stack, which spans
                // both rows.
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    RowDefinitions =
                    {
                       new RowDefinition { Height = GridLength.Auto},
                       new RowDefinition { Height = GridLength.Auto},
                    },
                    AutomationId = AutomationId + "_grid" + _colIndex,
                    ColumnSpacing = 0,
                    RowSpacing = 0
                };
                var stackLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 0,
                    AutomationId = AutomationId + "_stackLayout" + _colIndex
                };

                // With the default SelectedIndex of -1, no column matches and SelectedItem keeps
                // its previous value.
                if (_colIndex == SelectedIndex)
                    SelectedItem = item;

                // The icon goes in before the label, so it is stacked above the text.
                AddMenuIcon(item, stackLayout);
                // Labels are added only for these two tab types; any other tab type gets an icon
                // only.
                if (BottomTabType == TabType.IconAndLabel || BottomTabType == TabType.OnlyLabel)
                    AddMenuLabel(item, stackLayout);
                Grid.SetRowSpan(stackLayout, 2);
                grid.Children.Add(stackLayout, 0, 0);
                // The badge is added after the stack, so it is drawn on top of it and the stack
                // stays at Children[0], where the tap handler looks for it.
                AddBadgeIcon(item, grid);
                var gesture = new TapGestureRecognizer();
                gesture.Tapped += TapGestureRecognizer_Tapped;
                // The tap handler reads the item back from TappedEventArgs.Parameter.
                gesture.CommandParameter = item;
                stackLayout.GestureRecognizers.Add(gesture);
                // TabIndex records the column index; the tap handler uses it both as the new
                // SelectedIndex and to tell which column was tapped.
                stackLayout.TabIndex = _colIndex;
                Grid.SetRow(grid, 0);
                Grid.SetColumn(grid, _colIndex);
                RootLayout.Children.Add(grid);
                // Incremented last because AddMenuIcon, AddMenuLabel and AddBadgeIcon all read
                // _colIndex for the current column.
                _colIndex++;
            }
        }

        void AddBadgeIcon(IBottomBarMenuModel item, Grid grid)
        {
            // A null or blank badge adds nothing.
            if (!string.IsNullOrWhiteSpace(item.Badge))
            {
                var frame = CreateCircleBadge(item.Badge);
                frame.AutomationId = AutomationId + "_frame" + _colIndex;
                Grid.SetRow(frame, 0);
                Grid.SetColumn(frame, 0);
                grid.Children.Add(frame, 0, 0);
            }
        }

        void AddMenuLabel(IBottomBarMenuModel item, StackLayout stackLayout)
        {
            var label = new LabelComponent
            {
                Text = !string.IsNullOrWhiteSpace(item.Title) ? item.Title : string.Empty,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = _colIndex == SelectedIndex ? ActiveColor : InactiveColor,
                FontSize = !hasTitles ? 0 : FontSize,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                OverflowOptions = TextOverflow.Clip,
                MaxLines = 1,
                AutomationId = AutomationId + "_label" + _colIndex
            };
            // When no item has an icon, the margin (8 top, 4 bottom) gives the label the vertical
            // room the icon would take.
            if(!hasIcons)
            {
                label.Margin = new Thickness(0, 8, 0, 4);
            }
            // May shorten label.Text in place or switch it to an ellipsis, depending on the number
            // of items.
            GetMenuLabelLength(label);
            label.MaxLines = 1;
            stackLayout.Children.Add(label);
        }

        /// <summary>
        /// Hard cuts depend on Items.Count: 3 items allow 20 characters, 4 allow 18 and 5 allow 15.
        /// For example, with 5 items, "NotificationsCenter" (19 characters) becomes
        /// "NotificationsCe". Any other count keeps the full text and shows an ellipsis, and 6 or
        /// more items take this path even though only five columns are built.
        /// </summary>
        private void GetMenuLabelLength(LabelComponent label)
        {
            // Text is never null here, because AddMenuLabel replaces a blank title with an empty
            // string.
            int length = label.Text.Length;
            switch (Items.Count)
            {
                case 3:
                    if (length > 20)
                        label.Text = label.Text.Substring(0, 20);
                    break;
                case 4:
                    if (length > 18)
                        label.Text = label.Text.Substring(0, 18);
                    break;
                case 5:
                    if (length > 15)
                        label.Text = label.Text.Substring(0, 15);
                    break;
                default:
                    label.OverflowOptions = TextOverflow.Ellipse;
                    break;
            }
        }

        void AddMenuIcon(IBottomBarMenuModel item, StackLayout stackLayout)
        {
            // Items with a blank Icon get no image, so their stack may hold only a label or be
            // empty.
            if (!string.IsNullOrWhiteSpace(item.Icon))
            {
                var imageSource = new BYSvgCachedImage
                {
                    Source = item.Icon,
                    ImageColor = _colIndex == SelectedIndex ? ActiveColor : InactiveColor,
                    HeightRequest = 24,
                    WidthRequest = 24
                };
                // When no item has a title, the margin centres the 24x24 icon in the bar's height.
                if (!hasTitles)
                {
                    imageSource.Margin = new Thickness(0, 8, 0, 4);
                }
                imageSource.AutomationId = AutomationId + "_image" + _colIndex;
                stackLayout.Children.Add(imageSource);
            }
        }

        public Color BarBackgroundColor
        {
            get { return (Color)GetValue(BarBackgroundColorProperty); }
            set { SetValue(BarBackgroundColorProperty, value); }
        }

        public static readonly BindableProperty BarBackgroundColorProperty
            = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(BottomNavigationBarComponent), ThemeColor.BottomAppBarColor.ToFormsColor(), BindingMode.TwoWay);

        /// <summary>
        /// Applied to non-selected icons and labels both at render time and on every tap.
        /// </summary>
        public Color InactiveColor
        {
            get { return (Color)GetValue(InactiveColorProperty); }
            set { SetValue(InactiveColorProperty, value); }
        }

        public static readonly BindableProperty InactiveColorProperty
            = BindableProperty.Create(nameof(InactiveColor), typeof(Color), typeof(BottomNavigationBarComponent), ThemeColor.PrimaryColorBrightness.ToFormsColor(), BindingMode.TwoWay);

        public Color ActiveColor
        {
            get { return (Color)GetValue(ActiveColorProperty); }
            set { SetValue(ActiveColorProperty, value); }
        }

        public static readonly BindableProperty ActiveColorProperty
            = BindableProperty.Create(nameof(ActiveColor), typeof(Color), typeof(BottomNavigationBarComponent), ThemeColor.PrimaryColor.ToFormsColor(), BindingMode.TwoWay);

        /// <summary>
        /// Defaults to 12 and is used for both label and badge text; labels use 0 instead when no
        /// item has a title.
        /// </summary>
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public static readonly BindableProperty FontSizeProperty
            = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(BottomNavigationBarComponent), 12d, BindingMode.TwoWay);

        /// <summary>
        /// Assigning this list does not rebuild the bar by itself; a "Renderer" property change is
        /// needed.
        /// </summary>
        public IList<IBottomBarMenuModel> Items
        {
            get { return (IList<IBottomBarMenuModel>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        public static readonly BindableProperty ItemsProperty
            = BindableProperty.Create(nameof(Items), typeof(IList<IBottomBarMenuModel>), typeof(BottomNavigationBarComponent), null, BindingMode.TwoWay);

        public Color BadgeIconColor
        {
            get { return (Color)GetValue(BadgeIconColorProperty); }
            set { SetValue(BadgeIconColorProperty, value); }
        }

        public static readonly BindableProperty BadgeIconColorProperty
            = BindableProperty.Create(nameof(BadgeIconColor), typeof(Color), typeof(BottomNavigationBarComponent), ThemeColor.ErrorColor.ToFormsColor(), BindingMode.TwoWay);

        public Color BadgeTextColor
        {
            get { return (Color)GetValue(BadgeTextColorProperty); }
            set { SetValue(BadgeTextColorProperty, value); }
        }

        public static readonly BindableProperty BadgeTextColorProperty
            = BindableProperty.Create(nameof(BadgeTextColor), typeof(Color), typeof(BottomNavigationBarComponent), ThemeColor.PrimaryColorBrightness.ToFormsColor(), BindingMode.TwoWay);

        /// <summary>
        /// Defaults to -1, meaning no column is highlighted; a tap writes the tapped column's index
        /// here.
        /// </summary>
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public static readonly BindableProperty SelectedIndexProperty
            = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(BottomNavigationBarComponent), -1, BindingMode.TwoWay);

        public ICommand NavigationItemClickedCommand
        {
            get { return (ICommand)GetValue(NavigationItemClickedCommandProperty); }
            set { SetValue(NavigationItemClickedCommandProperty, value); }
        }

        public static readonly BindableProperty NavigationItemClickedCommandProperty
            = BindableProperty.Create(nameof(NavigationItemClickedCommand), typeof(ICommand), typeof(BottomNavigationBarComponent), null, BindingMode.TwoWay);

        /// <summary>
        /// The setter is private; it changes only during a render or a tap.
        /// </summary>
        public IBottomBarMenuModel SelectedItem
        {
            get { return (IBottomBarMenuModel)GetValue(SelectedItemProperty); }
            private set { SetValue(SelectedItemProperty, value); }
        }

        public static readonly BindableProperty SelectedItemProperty
            = BindableProperty.Create(nameof(SelectedItem), typeof(IBottomBarMenuModel), typeof(BottomNavigationBarComponent), null, BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets BottomTabType.
        /// </summary>
        /// <value>BottomTabType.</value>
        public TabType BottomTabType
        {
            get { return (TabType)GetValue(BottomTabTypeProperty); }
            set { SetValue(BottomTabTypeProperty, value); }
        }

        public static readonly BindableProperty BottomTabTypeProperty
            = BindableProperty.Create(nameof(BottomTabType), typeof(TabType), typeof(BottomNavigationBarComponent), TabType.IconAndLabel, BindingMode.TwoWay);

        /// <summary>
        /// Raised after NavigationItemClickedCommand has executed, with the same item.
        /// </summary>
        public event EventHandler<CustomBottomMenuEventArgs> NavigationItemClicked;

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var selectedLayout = (StackLayout)sender;
            // The fade is started but not awaited, so recolouring and notification go ahead at
            // once.
            Task t = Task.Run(async () =>  {
                await TouchEffect(selectedLayout).ConfigureAwait(false);
            });
            var item = (IBottomBarMenuModel)((TappedEventArgs)e).Parameter;
            // Parent.Parent climbs from the stack through its item grid to RootLayout, following
            // the tree built in AddMenuItems.
            var childrenGrid = ((Grid)selectedLayout.Parent.Parent).Children;
            SelectedItem = item;
            SelectedIndex = selectedLayout.TabIndex;

            if (childrenGrid is null || SelectedItem == null)
                return;

            // Each child of RootLayout is an item grid whose first child is the stack, because the
            // badge frame is always added after it.
            foreach (Grid grd in childrenGrid)
            {
                var stackLayout = (StackLayout)grd.Children[0];

                var childrenMenu = stackLayout.Children;

                // An empty stack (no icon and no label) has nothing to recolour, so it is skipped.
                if (childrenMenu == null || childrenMenu.Count == 0)
                    continue;

                foreach (View view in childrenMenu)
                {
                    if (view is BYSvgCachedImage image)
                    {
                        // Only the column whose TabIndex matches the tapped one gets ActiveColor;
                        // all others revert to InactiveColor.
                        image.ImageColor = selectedLayout.TabIndex == stackLayout.TabIndex ? ActiveColor : InactiveColor;
                    }
                    else if(view is LabelComponent label)
                    {
                        label.TextColor = selectedLayout.TabIndex == stackLayout.TabIndex ? ActiveColor : InactiveColor;
                        // The font size is reapplied, so a FontSize change takes effect on labels
                        // at the next tap.
                        label.FontSize = !hasTitles ? 0 : FontSize;
                    }
                }
            }

            // Both notifications receive the tapped item, after the visual state has already been
            // updated.
            NavigationItemClickedCommand?.Execute(item);
            NavigationItemClicked?.Invoke(this, new CustomBottomMenuEventArgs(item));
        }

        async Task TouchEffect(StackLayout layout)
        {
            // Dims the tapped column at once, and FadeTo then animates it back to full opacity.
            layout.Opacity = 0.4;
            await layout.FadeTo(1);
        }

        /// <summary>
        /// A 20x20 frame with corner radius 10 draws a circle; the margin of 25 left and -10 top
        /// moves it right and up from the column centre, so it overlaps the icon's corner.
        /// </summary>
        Frame CreateCircleBadge(string badge)
        {
            return new Frame
            {
                HeightRequest = 20,
                WidthRequest = 20,
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(25, -10, 0, 0),
                Padding = 0,
                BackgroundColor = BadgeIconColor,
                Content = new LabelComponent
                {
                    Text = badge,
                    TextColor = BadgeTextColor,
                    HorizontalOptions = LayoutOptions.Center,
                    FontSize = FontSize,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    OverflowOptions = TextOverflow.Clip,
                    AutomationId = AutomationId + "_badgeLabel" + _colIndex
                }

            };
        }

    }
}
