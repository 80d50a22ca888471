using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using TransApp.ModelClass.MobileDeliveryPlanModel;
using System.Globalization;
using TransApp.PageModels;
using System;

namespace TransApp.Views.ViewComponents.EmployeeViewComponents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeSearchItemsListView : ContentView
    {
        private EmployeeSearchItemsListView EmployeeSearchListView;
        private ListView EmpSearchList;

        /// <summary>
        /// Resources are assigned before Content so the styles exist when the item template
        /// resolves them.
        /// </summary>
        private void InitializeComponent()
        {
            EmployeeSearchListView = this;
            EmpSearchList = new ListView(ListViewCachingStrategy.RecycleElement);

            //
            //Resource dictionary of listview
            // 
            var resources = new ResourceDictionary();

            var loadIdLabelStyle = new Style(typeof(Label));
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("OnSurfaceColor") });
            // 
            // Font size for phones and tablets
            // 
            DynamicResource loadIdFontSize = new OnIdiom<DynamicResource> { Phone = new DynamicResource("font14"), Tablet = new DynamicResource("font16") };
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = loadIdFontSize });
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["regularRoboto"] });
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            loadIdLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            resources.Add("LoadIDLabelStyle", loadIdLabelStyle);

            // 
            // Employee From And To City value Label Style
            // 
            var fromAndToCityLabelStyle = new Style(typeof(Label));
            fromAndToCityLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("OnBackgroundColor") });
            fromAndToCityLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("font16") });
            fromAndToCityLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["semiBoldRoboto"] });
            fromAndToCityLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            fromAndToCityLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            fromAndToCityLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            fromAndToCityLabelStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = Device.RuntimePlatform == Device.iOS ? FontAttributes.Bold : FontAttributes.None });
            resources.Add("FromAndToCityLabelStyle", fromAndToCityLabelStyle);

            // 
            //Employee From And To City Icon Style
            // 
            var iconStyle = new Style(typeof(SvgCachedImage));
            iconStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            iconStyle.Setters.Add(new Setter { Property = CachedImage.AspectProperty, Value = Aspect.AspectFit });
            double iconHeight = new OnIdiom<double> { Phone = 24, Tablet = 28 };
            iconStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = iconHeight });
            double iconWidth = new OnIdiom<double> { Phone = 24, Tablet = 28 };
            iconStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = iconWidth });
            resources.Add("IconStyle", iconStyle);

            this.Resources = resources;

            /////
            //Main page of employee search list view
            ///// 
            EmpSearchList.BackgroundColor = Color.Transparent;
            EmpSearchList.SeparatorVisibility = SeparatorVisibility.None;
            EmpSearchList.HasUnevenRows = true;
            AutomationProperties.SetIsInAccessibleTree(EmpSearchList, true);
            EmpSearchList.IsPullToRefreshEnabled = true;
            EmpSearchList.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
            EmpSearchList.HorizontalScrollBarVisibility = ScrollBarVisibility.Default;
            EmpSearchList.Margin = new Thickness(0, 10, 0, 10);
            EmpSearchList.AutomationId = "AID_Employee_SearchList";
            EmpSearchList.SetBinding(ListView.IsRefreshingProperty, "IsListRefreshing");
            EmpSearchList.SelectionMode = ListViewSelectionMode.None;
            EmpSearchList.SetBinding(ListView.RefreshCommandProperty, "RefreshCommand");
            EmpSearchList.ItemTemplate = new DataTemplate(LoadDataTemplate);

            this.Content = EmpSearchList;
        }

        public EmployeeSearchItemsListView()
        {
            InitializeComponent();
            SystemDetails();
        }

        private void SystemDetails()
        {
            CultureInfo cultureinfo = new CultureInfo(TransApp.Helper.AppConstants.SystemLanguage);
            CustomAppResource CAR = new CustomAppResource(cultureinfo);
            var langResPath = Device.RuntimePlatform == Device.UWP ? "TransApp.Views.ViewModels." : "TransApp.Resource.AppResource";
            var imageSourcePath = Device.RuntimePlatform == Device.UWP ? "TransApp.Assets." : "TransApp.Resource.";
        }

        VehicleCurrentInfo selectedItem;
        public VehicleCurrentInfo SelectedInfo
        {
            get
            {
                return selectedItem;
            }
            set
            {
                try
                {
                    // A null value, such as a tap on an item that is not a VehicleCurrentInfo,
                    // falls back to the current selectedItem instead of clearing the selection.
                    if (value != null)
                    {
                        TemporarySelectedInfo = value;
                    }
                    else
                    {
                        TemporarySelectedInfo = selectedItem;
                    }
                }
                catch (Exception e)
                {
                    // The failure is written to the shared serviceComments before it is traced,
                    // which overwrites that value.
                    TransApp.Helper.AppConstants.serviceComments = "EmployeeSearchItemsListView/SelectedInfo" + ":" + e.Message + ":" + "EmployeeSearchItemsListView" + ":" + "SelectedInfo";
                    TransApp.Helper.AppConstants.TraceLog(TransApp.Helper.AppConstants.serviceComments);
                }
            }
        }
        private void EmpSearchList_ItemTapped(System.Object sender, System.EventArgs e)
        {
            var args = e as ItemTappedEventArgs;
            // Only tap events carry the tapped item, so other event args are ignored.
            if (args != null)
                SelectedInfo = args.Item as VehicleCurrentInfo;
        }

        private void EmpSearchList_Refreshing(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Exceptions are logged and swallowed so a failed pull does not crash the screen.
                Refresh(sender);
            }
            catch (Exception ec)
            {
                TransApp.Helper.AppConstants.serviceComments = "EmployeeSearchItemsListView/EmpSearchList_Refreshing" + ":" + ec.Message + ":" + "EmployeeSearchItemsListView" + ":" + "EmpSearchList_Refreshing";
                TransApp.Helper.AppConstants.TraceLog(TransApp.Helper.AppConstants.serviceComments);
            }
        }

        private void Refresh(System.Object sender)
        {
            // The sender must be a ListView and BindingContext an EmployeeSearchViewModel, or the
            // cast throws and the caller logs it.
            var temp = (ListView)sender;
            bool isRefreshing = temp.IsRefreshing;
            // The refresh command runs only when the view model is not busy and the list reports
            // it is refreshing, so a pull during a running refresh does nothing. Both operands are
            // always evaluated because of the non-short-circuit &.
            if (!((EmployeeSearchViewModel)BindingContext).IsBusy & isRefreshing)
            {
                oldSelectedItem = null;
                ((EmployeeSearchViewModel)BindingContext).RefreshCommand.Execute(null);
            }
        }
    }
}
