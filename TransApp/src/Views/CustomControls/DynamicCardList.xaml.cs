/*
 * Renders a bindable collection of name/value items as a two-column grid of elevated cards.
 * Assigning Source makes OnPropertyChanged clear rootFlex and add a fresh stack, whose grid
 * CreateBoxView fills row by row, with one CreateFrame card per item. CustomPin only holds map pin
 * details, and Place is its default pin type.
 */
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using TransApp.Model;
using Xamarin.Forms;

namespace TransApp.Views.CustomControls
{
    public class CustomPin
    {
        public string Label { get; set; }
        public string Address { get; set; }
        public Xamarin.Forms.Maps.PinType Type { get; set; } = Xamarin.Forms.Maps.PinType.Place;
        public Color PinIconColor { get; set; }
        public Xamarin.Forms.Maps.Position Position { get; set; }
    }

    public partial class DynamicCardList : ContentView
    {
        /// <summary>
        /// The default value is null, and both a binding and the setter below go through SetValue,
        /// so either path reaches OnPropertyChanged.
        /// </summary>
        public static readonly BindableProperty SourceProperty = BindableProperty.Create("Source",
                                                                                         typeof(ObservableCollection<ItemModel>),
                                                                                         typeof(DynamicCardList),
                                                                                         null,
                                                                                         BindingMode.TwoWay);

        public ObservableCollection<ItemModel> Source
        {
            get => (ObservableCollection<ItemModel>)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public DynamicCardList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base call runs first, so Source already holds the new value when the layout is
        /// rebuilt. Adding to or removing from the current collection raises no property change, so
        /// the cards update only when Source is reassigned.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "Source")
            {
                rootFlex.Children.Clear();
                rootFlex.Children.Add(CreateElementStack());
            }
        }

        private StackLayout CreateElementStack()
        {
            var root = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };

            root.Children.Add(CreateBoxView(Source));

            return root;
        }

        private Grid CreateBoxView(ObservableCollection<ItemModel> itemModels)
        {
            // Two equal star columns split the width in half, and rows are added only as items
            // need them.
            var rust = new Grid { Margin = new Thickness(0, 0, 0, 0) };
            rust.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            rust.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            rust.Children.Clear();
            rust.RowDefinitions.Clear();
            // A null Source gives an empty grid, so the view clears without failing.
            if (itemModels == null)
            {
                return rust;
            }
            // nDx and counting advance together and both hold the item's zero-based index. cntr is
            // that index plus one and feeds the automation ids.
            int nDx = 0;
            int counting = 0;
            var cntr = 1;
            foreach (var itm in itemModels)
            {
                var fram = this.CreateFrame(itm, cntr);
                // A row is added at every even index. For example, the fifth item has index 4, so
                // it opens a third row and lands at row 2, column 0, while the sixth goes to row
                // 2, column 1.
                if (nDx % 2 == 0)
                {
                    rust.RowDefinitions.Add(new RowDefinition());
                }
                Grid.SetRow(fram, nDx / 2);
                Grid.SetColumn(fram, counting % 2);
                nDx++;
                counting++;
                rust.Children.Add(fram);
                cntr++;
            }
            return rust;
        }

        private ElevatedFrame CreateFrame(ItemModel model, int counter)
        {
            // The model becomes the card's BindingContext, so the labels below bind to its Name
            // and Value. Resources are looked up by key through the indexer, so a missing key
            // throws while the card is built.
            var frame = new ElevatedFrame
            {
                Padding = new Thickness(10),
                CornerRadius = 5,
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BindingContext = model,
                BackgroundColor = (Color)Application.Current.Resources["SurfaceColor"]
            };

            var child = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Vertical,
            };

            Label fieldNameLabel = new Label()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            fieldNameLabel.Style = (Style)Application.Current.Resources["GrayNormalLabelStyle"];
            // The counter gives each card its own ids, for example AID_Detail1 and AID_Value1 for
            // the first card.
            fieldNameLabel.AutomationId = $"AID_Detail{counter}";
            fieldNameLabel.SetBinding(Label.TextProperty, "Name");


            Label fieldValLabel = new Label()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            fieldValLabel.Style = (Style)Application.Current.Resources["BlackHeadingLabelStyle"];
            // font18 must be stored as a double for this unboxing cast to succeed.
            fieldValLabel.FontSize = (double)Application.Current.Resources["font18"];
            fieldValLabel.AutomationId = $"AID_Value{counter}";
            fieldValLabel.SetBinding(Label.TextProperty, "Value");

            child.Children.Add(fieldNameLabel);
            child.Children.Add(fieldValLabel);
            frame.Content = child;

            return frame;
        }
    }
}
