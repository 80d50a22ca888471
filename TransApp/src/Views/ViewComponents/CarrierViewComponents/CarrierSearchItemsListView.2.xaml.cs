/*
 * Declares the bindable properties through which a hosting page passes data and commands into this
 * content view: an item collection, two commands, a flag and a parent context. ItemsSource and
 * ParentContext register change callbacks so the view can react when either binding gets a new
 * value. SelectedItem flows the other way, from the view out to its bound source.
 */
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace TransApp.Views.ViewComponents.CarrierViewComponents
{
    public partial class CarrierSearchItemsListView : ContentView
    {
        #region BindableProperties

        /// <summary>
        /// Typed as the non-generic IEnumerable, so any collection can be bound, and every new
        /// value runs OnItemsSourcePropertyChanged.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(
                nameof(ItemsSource),
                typeof(IEnumerable),
                typeof(CarrierSearchItemsListView),
                null,
                BindingMode.OneWay,
                propertyChanged: OnItemsSourcePropertyChanged);

        /// <summary>
        /// OneWayToSource makes the view write the current selection into the bound property while
        /// ignoring values the source sets.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(
                nameof(SelectedItem),
                typeof(object),
                typeof(CarrierSearchItemsListView),
                null,
                BindingMode.OneWayToSource);

        /// <summary>
        /// Bound one way, so the view only reads and invokes the command supplied by its host.
        /// </summary>
        public static readonly BindableProperty LoadItemsCommandProperty =
            BindableProperty.Create(
                nameof(LoadItemsCommand),
                typeof(ICommand),
                typeof(CarrierSearchItemsListView),
                null,
                BindingMode.OneWay);

        /// <summary>
        /// Also read-only from the view's side, like LoadItemsCommand.
        /// </summary>
        public static readonly BindableProperty DetailsCommandProperty =
            BindableProperty.Create(
                nameof(DetailsCommand),
                typeof(ICommand),
                typeof(CarrierSearchItemsListView),
                null,
                BindingMode.OneWay);

        public static readonly BindableProperty IsFromSearchViewModelProperty =
            BindableProperty.Create(
                nameof(IsFromSearchViewModel),
                typeof(bool),
                typeof(CarrierSearchItemsListView),
                null,
                BindingMode.OneWay);

        /// <summary>
        /// Typed as object so any context can be passed in, and each change runs
        /// OnParentContextPropertyChanged.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create(
                nameof(ParentContext),
                typeof(object),
                typeof(CarrierSearchItemsListView),
                null,
                BindingMode.OneWay,
                propertyChanged: OnParentContextPropertyChanged);

        #endregion
    }
}
