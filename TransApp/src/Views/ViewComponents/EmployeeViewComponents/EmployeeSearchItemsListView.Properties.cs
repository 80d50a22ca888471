/*
 * Backs a reusable employee search list with bindable properties that a host page binds to.
 * Setting ItemsSource copies the items into the inner EmpSearchList and then runs LoadItemsCommand
 * if it is set and can execute. Setting ParentContext moves the inner EmployeeSearchListView's
 * binding context from this view to the given object. It also swaps DetailsCommand for one that
 * publishes the item list through MessagingCenter under "EmployeeList".
 */
using System.Collections;
using System.Diagnostics;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.ViewComponents.EmployeeViewComponents
{
    public partial class EmployeeSearchItemsListView : ContentView
    {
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
            get { return GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(EmployeeSearchItemsListView), default(IEnumerable), BindingMode.OneWay, null, OnItemsSourcePropertyChanged);

        /// <summary>
        /// Values flow only from this view to its binding source, so a host can read the selection,
        /// but setting it from the source does not reach the view.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create("SelectedItem", typeof(object), typeof(EmployeeSearchItemsListView), default(object), BindingMode.OneWayToSource, null);

        public static readonly BindableProperty LoadItemsCommandProperty =
            BindableProperty.Create("LoadItemsCommand", typeof(ICommand), typeof(EmployeeSearchItemsListView), default(object));

        public static readonly BindableProperty DetailsCommandProperty =
            BindableProperty.Create("DetailsCommand", typeof(ICommand), typeof(EmployeeSearchItemsListView), default(object));

        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create("ParentContext", typeof(object), typeof(EmployeeSearchItemsListView), default(object), BindingMode.OneWay, null, OnParentContextPropertyChanged);

        public EmployeeSearchItemsListView()
        {
            InitializeComponent();

            // Lets the inner markup bind to this view's own properties until a ParentContext value
            // replaces this binding context.
            EmployeeSearchListView.BindingContext = this;
            // This default command expects its parameter to already be the two-element array that
            // OnDetailsCommand reads. The command installed by OnParentContextPropertyChanged
            // takes no parameter instead.
            DetailsCommand = new Command<object>(OnDetailsCommand);
        }

        private void OnDetailsCommand(object obj)
        {
            // Expects an array with the item list at index 0 and the owning view at index 1. The
            // message is sent only when that view's LoadItemsCommand exists and can execute, and
            // only if the first element is an IList.
            var parentValues = obj as object[];

            var employeesList = parentValues[0] as System.Collections.IList;
            var root = parentValues[1] as EmployeeSearchItemsListView;

            if (root != null)
            {
                if (root.LoadItemsCommand != null && root.LoadItemsCommand.CanExecute(null))
                {
                    if (employeesList != null)
                    {
                        MessagingCenter.Send<object, System.Collections.IList>(this, "EmployeeList", employeesList);
                    }
                    Debug.WriteLine("DEBUG employee Details click");
                }
            }
        }

        static void OnItemsSourcePropertyChanged(BindableObject bindable, object oldvalue, object newvalue) {

            var employeeSearchItemsListView = (EmployeeSearchItemsListView)bindable;
            // Runs before the command check, so the inner list is updated even when
            // LoadItemsCommand is unset or cannot execute.
            employeeSearchItemsListView.EmpSearchList.ItemsSource = newvalue as IEnumerable;
            if (employeeSearchItemsListView != null &&
                employeeSearchItemsListView.EmpSearchList != null &&
                employeeSearchItemsListView.LoadItemsCommand != null)
            {
                if (employeeSearchItemsListView.LoadItemsCommand.CanExecute(null))
                {
                    employeeSearchItemsListView.LoadItemsCommand.Execute(null);
                }
            }
        }

        static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var root = (EmployeeSearchItemsListView)bindable;
            // The array is built at this moment, so if ItemsSource is later set to another
            // collection, the details command still sends the collection held here.
            var parentValues = new object[] { root.ItemsSource, root };
            root.EmployeeSearchListView.BindingContext = newValue;
            // Replaces any earlier DetailsCommand, including the one set in the constructor, on
            // every ParentContext change.
            root.DetailsCommand = new Command(() => root.OnDetailsCommand(parentValues));
        }
    }
}
