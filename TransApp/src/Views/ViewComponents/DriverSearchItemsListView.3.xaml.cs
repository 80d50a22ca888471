/*
 * Declares a Xamarin.Forms list view for driver search items whose inputs are bindable properties:
 * an item source, a selected item sent back to its source, commands for loading items and opening
 * details, a flag and a parent context. The constructor builds the XAML content, clears the flag
 * and binds the view's own BindingContext into a parent-context property so that context follows
 * the view's binding context.
 */
using System.Collections;
using System.Windows.Input;

using Xamarin.Forms;

using TransApp.ViewModels;

namespace TransApp.Views.ViewComponents
{
    public partial class DriverSearchItemsListView : ContentView
    {
        public ICommand LoadItemsCommand { get; set; }
        public ICommand DetailsCommand { get; set; }

        public bool IsFromSearchViewModel { get; set; }

        public IEnumerable ItemsSource { get; set; }
        public object SelectedItem { get; set; }
        public object ParentContext { get; set; }

        public DriverSearchItemsListView()
        {
            // Runs first so the XAML-defined children exist before any binding is attached.
            InitializeComponent();

            IsFromSearchViewModel = false;
            // The source is the view itself, so the bound property follows this view's
            // BindingContext and updates whenever it changes.
            var parentBinding = new Binding("BindingContext", source: this);
            this.SetBinding(TransportGrid.ParentContextProperty, parentBinding);
        }

        /// <summary>
        /// OneWay with a change callback, so each new source assigned by a binding runs
        /// OnItemsSourcePropertyChanged.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(DriverSearchItemsListView), default, BindingMode.OneWay, propertyChanged: OnItemsSourcePropertyChanged);
        /// <summary>
        /// OneWayToSource pushes the view's selection out to the bound source, and changes on the
        /// source side do not flow back.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create("SelectedItem", typeof(object), typeof(DriverSearchItemsListView), default, BindingMode.OneWayToSource);
        public static readonly BindableProperty LoadItemsCommandProperty =
            BindableProperty.Create("LoadItemsCommand", typeof(ICommand), typeof(DriverSearchItemsListView), default, BindingMode.OneWay);
        public static readonly BindableProperty DetailsCommandProperty =
            BindableProperty.Create("DetailsCommand", typeof(ICommand), typeof(DriverSearchItemsListView), default, BindingMode.OneWay);
        public static readonly BindableProperty IsFromSearchViewModelProperty =
            BindableProperty.Create("IsFromSearchViewModel", typeof(bool), typeof(DriverSearchItemsListView), default, BindingMode.OneWay);
        /// <summary>
        /// Each change runs OnParentContextPropertyChanged.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create("ParentContext", typeof(object), typeof(DriverSearchItemsListView), default, BindingMode.OneWay, propertyChanged: OnParentContextPropertyChanged);
    }
}
