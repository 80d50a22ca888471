/*
 * Wraps an inner list named CarrierSearchList in a reusable view whose items, selection, commands
 * and context are set through two-way bindable properties. A new ItemsSource value is copied into
 * the inner list by its change handler. The constructor hooks the list's ItemAppearing event, and
 * when the last Assignment of an ObservableCollection scrolls into view, LoadItemsCommand runs so
 * more items can be fetched.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Input;
using TransApp.Model;
using Xamarin.Forms;


namespace TransApp.Views.ViewComponents.CarrierViewComponents
{
    public partial class CarrierSearchItemsListView : ContentView
    {
        /// <summary>
        /// Static, so a handler attached here is shared across every instance of this view rather
        /// than tied to one.
        /// </summary>
        public static event Action ViewCellSizeChangedEvent;
        /// <summary>
        /// While true, items appearing in the list never trigger LoadItemsCommand.
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// Its change handler is what forwards the bound collection to CarrierSearchList; the inner
        /// list's items come from here.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarrierSearchItemsListView),
            defaultBindingMode: BindingMode.TwoWay,
            defaultValue: default(IEnumerable),
            propertyChanged: OnItemsSourcePropertyChanged);

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(CarrierSearchItemsListView),
            defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty LoadItemsCommandProperty =
            BindableProperty.Create(nameof(LoadItemsCommand), typeof(ICommand), typeof(CarrierSearchItemsListView),
            defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty DetailsCommandProperty =
            BindableProperty.Create(nameof(DetailsCommand), typeof(ICommand), typeof(CarrierSearchItemsListView),
            defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty IsFromSearchViewModelProperty =
            BindableProperty.Create(nameof(IsFromSearchViewModel), typeof(bool), typeof(CarrierSearchItemsListView),
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(CarrierSearchItemsListView),
            defaultBindingMode: BindingMode.TwoWay,
            defaultValue: default(object),
            propertyChanged: OnParentContextPropertyChanged);
        public ICommand LoadItemsCommand
        {
            get => (ICommand)GetValue(LoadItemsCommandProperty);
            set => SetValue(LoadItemsCommandProperty, value);
        }

        public ICommand DetailsCommand
        {
            get => (ICommand)GetValue(DetailsCommandProperty);
            set => SetValue(DetailsCommandProperty, value);
        }

        public bool IsFromSearchViewModel
        {
            get => (bool)GetValue(IsFromSearchViewModelProperty);
            set => SetValue(IsFromSearchViewModelProperty, value);
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public object ParentContext
        {
            get => GetValue(ParentContextProperty) ;
            set => SetValue(ParentContextProperty, value);
        }

        private static void OnItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (CarrierSearchItemsListView)bindable;
            // A null value is not forwarded, so clearing the binding leaves the inner list showing
            // its previous items.
            if (newValue != null)
            {
                view.CarrierSearchList.ItemsSource = newValue as IEnumerable;
            }
        }
        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue && newValue != null)
            {
                (bindable as CarrierSearchItemsListView).ParentContext = newValue;
            }
        }

        public CarrierSearchItemsListView()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent, because CarrierSearchList is only created
            // there.
            CarrierSearchList.ItemAppearing += SearchList_ItemAppearing;
        }

        private void SearchList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // The as cast gives null for any other collection type, and then no loading is
            // triggered.
            var assignments = CarrierSearchList.ItemsSource as ObservableCollection<Assignment>;
            // When assignments is null, the comparison with zero is false, so control falls
            // through to the null check below instead of returning.
            if (_isLoading || assignments?.Count == 0) return;

            // With 20 items, only the appearance of assignments[19] runs LoadItemsCommand, with a
            // null parameter; earlier items do nothing.
            if (assignments != null && (object)(Assignment)e.Item == assignments[assignments.Count-1]) //is last item
                LoadItemsCommand?.Execute(null);

        }
    }
}
