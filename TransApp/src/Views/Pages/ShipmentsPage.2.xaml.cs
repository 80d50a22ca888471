/*
 * Builds in code the view used for each row of a shipment list, and opens a notification modal
 * when its notification element is tapped. The row template makes a fresh view tree per item,
 * binding labels to the item's Seq, ShipmentNumber and ReferenceCodeValue. A tap on a row runs the
 * page view model's ShipmentItemClicked command with the item's ShipmentId. Fonts, colors, sizes
 * and converters come from FindResource, which checks the page's resources before the
 * application's.
 */
using System;
using FFImageLoading.Svg.Forms;
using TransApp.Base;
using TransApp.Helper;
using TransApp.ViewModels.Pages;
using TransApp.Views.ViewComponents.ModalPage;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShipmentsPage : BaseContentPage
    {   
        /// <summary>
        /// The modal is pushed only when the main page is a MasterPage whose Detail is a
        /// NavigationPage; with any other layout the tap does nothing.
        /// </summary>
        void Notification_Tapped(System.Object sender, System.EventArgs e)
        {
            ModalNotification modalNotification = new ModalNotification();
            // IsOpened is set before the view is pushed, so the modal starts in its opened state.
            modalNotification.IsOpened = true;

            if (App.Current.MainPage is MasterPage mainPage)
            {
                if (mainPage.Detail is NavigationPage detail)
                {
                    // The push task is not awaited, so the handler returns before navigation
                    // finishes.
                    detail.PushAsync(new ModalView
                    {
                        Content = modalNotification
                    });
                }
            }
        }

        /// <summary>
        /// Each read of this property creates a new DataTemplate, and the template calls
        /// CreateShipmentItemView once for every item view it makes.
        /// </summary>
        DataTemplate ShipmentItemTemplate => new DataTemplate(CreateShipmentItemView);

        View CreateShipmentItemView()
        {
            // Each cast in this method assumes the resource under that key holds that type; a
            // value of another type makes the cast throw while the row is built.
            var stringLengthToBool = (IValueConverter)FindResource("stringLengthToBool");

            // These two labels stay hidden, so they take no room in the row and only carry the
            // bound ShipmentId and ShipmentNumber in the view tree.
            var shipmentIdLabel = new Label { StyleId = "lbl_ShipmentId", IsVisible = false };
            shipmentIdLabel.SetBinding(Label.TextProperty, "ShipmentId");

            var shipmentNumberLabel = new Label { StyleId = "lbl_ShimmentNumber", IsVisible = false };
            shipmentNumberLabel.SetBinding(Label.TextProperty, "ShipmentNumber");

            var seqLabel = new Label
            {
                AutomationId = "AID_StopDetailPage_StopType",
                FontSize = (double)FindResource("font14"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // Dynamic resources follow later changes to the resource, while values taken through
            // FindResource, such as FontSize above, are read once when the row is built.
            seqLabel.SetDynamicResource(Label.FontFamilyProperty, "boldRoboto");
            seqLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            seqLabel.SetBinding(Label.TextProperty, "Seq");

            // A corner radius of 15 on a 30 by 30 frame makes the sequence badge a circle.
            var seqFrame = new Frame
            {
                Padding = new Thickness(0),
                BackgroundColor = (Color)FindResource("CircleShipmentNumberBgColor"),
                CornerRadius = 15,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 30,
                Content = seqLabel
            };

            var numberLabel = new Label
            {
                AutomationId = "AID_StopRefNum_ShipmentNumber",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            numberLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
            numberLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
            numberLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            numberLabel.SetBinding(Label.TextProperty, "ShipmentNumber");
            // The number label's visibility follows ShipmentNumber through the stringLengthToBool
            // converter, and the reference label below does the same with ReferenceCodeValue.
            numberLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShipmentNumber", converter: stringLengthToBool));

            var referenceLabel = new Label
            {
                AutomationId = "AID_StopRefNum_Label",
                FontFamily = (string)FindResource("regularRoboto"),
                FontSize = (double)FindResource("font14"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            referenceLabel.SetBinding(Label.TextProperty, "ReferenceCodeValue");
            referenceLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            referenceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReferenceCodeValue", converter: stringLengthToBool));

            var textLayout = new StackLayout
            {
                Spacing = 3,
                Children = { numberLabel, referenceLabel }
            };

            var infoLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { seqFrame, textLayout }
            };

            var listItemIcon = new SvgCachedImage
            {
                StyleId = "listItemIcon",
                Aspect = Aspect.AspectFit,
                AutomationId = "AID_NextPage",
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 20
            };
            // The binding source is the constant NextIcon_Blue, not the list item, so every row
            // shows the same icon after the imagetosvg converter turns it into an image source.
            listItemIcon.SetBinding(SvgCachedImage.SourceProperty, new Binding(".", converter: (IValueConverter)FindResource("imagetosvg"), source: ImageConstants.NextIcon_Blue));

            var iconLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal,
                Children = { listItemIcon }
            };

            var contentLayout = new StackLayout
            {
                Padding = new Thickness(10, 5, 10, 5),
                Orientation = StackOrientation.Horizontal,
                Children = { infoLayout, iconLayout }
            };

            var itemTapGesture = new TapGestureRecognizer();
            // The source is the page, so the path reaches the page's view model through its
            // BindingContext instead of the row's item; the parameter below still binds to the
            // item's ShipmentId.
            itemTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ShipmentItemClicked", source: this));
            itemTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ShipmentId");

            var headerView = new StackLayout
            {
                StyleId = "Header_View",
                Padding = new Thickness(0, 5, 0, 5),
                VerticalOptions = LayoutOptions.Start,
                Children = { contentLayout }
            };
            headerView.SetDynamicResource(VisualElement.BackgroundColorProperty, "SurfaceColor");
            // Only the header view takes the tap, and it covers the whole visible part of the row.
            headerView.GestureRecognizers.Add(itemTapGesture);

            return new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children = { shipmentIdLabel, shipmentNumberLabel, headerView }
            };
        }

        /// <summary>
        /// Page resources win over application resources that use the same key.
        /// </summary>
        object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
