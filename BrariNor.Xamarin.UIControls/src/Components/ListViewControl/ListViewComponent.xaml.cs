/*
 * A ListView that replaces its item template with a built-in selector whenever TemplateType is set
 * to anything other than Custom, and runs a bindable command as items near the end of ItemsSource
 * appear. The bindable properties hold the settings, OnPropertyChanged reacts to TemplateType
 * changes, and the private handlers turn item-appearing and header-tap events into command calls
 * and the HeaderClicked event.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;
using LorleVo.Components.BaseComponents;
using LorleVo.CustomRenderer;
using LorleVo.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorleVo.Components.ListViewControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListViewComponent : ListView, IBaseView
    {
        public object Context { get; set; }

        /// <summary>
        /// The default of Custom means ItemTemplate is left untouched until TemplateType is changed
        /// to another value.
        /// </summary>
        public static readonly BindableProperty TemplateTypeProperty = BindableProperty.Create(nameof(TemplateType), typeof(ListTemplateType), typeof(ListViewComponent), ListTemplateType.Custom, BindingMode.TwoWay);

        public ListTemplateType TemplateType
        {
            get { return (ListTemplateType)GetValue(TemplateTypeProperty); }
            set { SetValue(TemplateTypeProperty, value); }
        }

        /// <summary>
        /// A value of -1 (the default) turns off the threshold command, 0 fires it only for the
        /// last item, and a positive N fires it for each of the last N+1 items as they appear.
        /// </summary>
        public static readonly BindableProperty RemainingItemsThresholdProperty = BindableProperty.Create(nameof(RemainingItemsThreshold), typeof(int), typeof(ListViewComponent), -1, BindingMode.TwoWay);

        public int RemainingItemsThreshold
        {
            get { return (int)GetValue(RemainingItemsThresholdProperty); }
            set { SetValue(RemainingItemsThresholdProperty, value); }
        }

        public static readonly BindableProperty RemainingItemsThresholdReachedCommandProperty = BindableProperty.Create(nameof(RemainingItemsThresholdReachedCommand), typeof(ICommand), typeof(ListViewComponent), default(ICommand), BindingMode.TwoWay);
        public ICommand RemainingItemsThresholdReachedCommand
        {
            get { return (ICommand)GetValue(RemainingItemsThresholdReachedCommandProperty); }
            set { SetValue(RemainingItemsThresholdReachedCommandProperty, value); }
        }

        public static readonly BindableProperty RemainingItemsThresholdReachedCommandParameterProperty = BindableProperty.Create(nameof(RemainingItemsThresholdReachedCommandParameter), typeof(object), typeof(ListViewComponent), default(object), BindingMode.TwoWay);
        public object RemainingItemsThresholdReachedCommandParameter
        {
            get { return GetValue(RemainingItemsThresholdReachedCommandParameterProperty); }
            set { SetValue(RemainingItemsThresholdReachedCommandParameterProperty, value); }
        }

        public event System.EventHandler HeaderClicked;

        /// <summary>
        /// The caching strategy must go to the base constructor, because ListView takes it only at
        /// construction, before InitializeComponent loads the XAML.
        /// </summary>
        public ListViewComponent(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Without an argument, the list uses RecycleElement caching.
        /// </summary>
        public ListViewComponent() : this(ListViewCachingStrategy.RecycleElement)
        {
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == nameof(TemplateType))
            {
                // Each change to a non-Custom value builds new templates and a new selector.
                // Setting TemplateType back to Custom leaves the current ItemTemplate as it is.
                if (TemplateType != ListTemplateType.Custom)
                {
                    // Every template wraps its view in an ExtendedViewCell, so each row gets a
                    // fresh cell and view instance.
                    DataTemplate materialTemplate = new DataTemplate(() =>
                    {
                        return new ExtendedViewCell
                        {
                            View = new MaterialViewCell()
                        };
                    });

                    DataTemplate cardViewTemplate = new DataTemplate(() =>
                    {
                        return new ExtendedViewCell
                        {
                            View = new CardViewCell()
                        };
                    });

                    DataTemplate businessCardViewTemplate = new DataTemplate(() =>
                    {
                        return new ExtendedViewCell
                        {
                            View = new BusinessCardView()
                        };
                    });

                    ItemTemplate = new ListDataTemplateSelector
                    {
                        CardTemplate = cardViewTemplate,
                        MaterialTemplate = materialTemplate,
                        BusinessCardTemplate = businessCardViewTemplate
                    };
                }
            }
        }

        private void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // ItemsSource must implement ICollection to supply Count; any other source makes this
            // handler do nothing.
            var items = ItemsSource as System.Collections.ICollection;
            if (RemainingItemsThreshold == -1 || items == null) return;
            if (RemainingItemsThreshold == 0)
            {
                if (e.ItemIndex == items.Count - 1)
                {

                    RemainingItemsThresholdReachedCommand?.Execute(RemainingItemsThresholdReachedCommandParameter);
                }
            }
            else
            {
                // Example: with 20 items and a threshold of 3, indices 16 to 19 satisfy 19 - index
                // <= 3, so the command can run once for each of those items as it appears.
                if (items.Count - 1 - e.ItemIndex <= RemainingItemsThreshold)
                {
                    RemainingItemsThresholdReachedCommand?.Execute(RemainingItemsThresholdReachedCommandParameter);

                }
            }

        }

        private void ListHeader_Tapped(object sender, System.EventArgs e)
        {
            // Passes the original sender and event args through unchanged to HeaderClicked
            // subscribers, if there are any.
            HeaderClicked?.Invoke(sender, e);
        }
    }
}
