/*
 * Builds, in code, the item template for a list of close-matching dock slots and sends taps on a
 * slot to the page's view model. The outer template creates a list whose items come from the bound
 * collection. Each row is a centered, tappable card that shows the item's Slot value. Tapping a
 * card passes that row's data item to the view model's slot-selection command.
 */
using System;
using TransApp.Localization;
using TransApp.Model;
using TransApp.ViewModels.EmployeeVM;
using TransApp.Views.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class EmployeeSelectDockCommitmentSlotPage : Base.BaseContentPage
    {
        private DataTemplate BuildCloseMatchTemplate()
        {
            return new DataTemplate(() =>
            {
                var closeMatchListView = new ListView(ListViewCachingStrategy.RecycleElement)
                {
                    StyleId = "closeMatchListView",
                    SelectionMode = ListViewSelectionMode.None,
                    SeparatorVisibility = SeparatorVisibility.None,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                    HasUnevenRows = true
                };
                AutomationProperties.SetIsInAccessibleTree(closeMatchListView, true);
                // The "." path binds the list to the template's own binding context, so the object
                // the template is applied to must be the collection of slot items.
                closeMatchListView.SetBinding(ListView.ItemsSourceProperty, new Binding(".", BindingMode.OneWay));
                // Passing the method lets the list build a fresh cell for each row, and
                // RecycleElement rebinds those cells during scrolling.
                closeMatchListView.ItemTemplate = new DataTemplate(BuildSlotCell);
                return closeMatchListView;
            });
        }

        private object BuildSlotCell()
        {
            var slotLabel = new Label
            {
                StyleId = "lblSlot",
                AutomationId = "AID_SelectDockSlotPage_AvailableSlotValue",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            slotLabel.SetBinding(Label.TextProperty, "Slot");
            // Dynamic resources are resolved by key at runtime, so these values follow later
            // changes to the named resources.
            slotLabel.SetDynamicResource(Label.TextColorProperty, "OnSecondaryColor");
            slotLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
            slotLabel.SetDynamicResource(Label.FontSizeProperty, "font18");

            var slotFrame = new ElevatedFrame
            {
                CornerRadius = 4,
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 65,
                WidthRequest = 200
            };
            var tapGesture = new TapGestureRecognizer();
            // Selection is disabled on the list, so this gesture is how a row gets picked.
            tapGesture.Tapped += Frame_Tapped;
            slotFrame.GestureRecognizers.Add(tapGesture);
            slotFrame.Content = slotLabel;

            var slotStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 10, 0, 5)
            };
            slotStack.Children.Add(slotFrame);

            return new ViewCell { View = slotStack };
        }

        private void Frame_Tapped(object sender, EventArgs e)
        {
            if (BindingContext is EmployeeSelectDockCommitmentSlotPageVM VM)
            {
                // The label inherits the row's data item as its binding context, so that item is
                // the command argument. Taps do nothing if the page is bound to anything else.
                VM.SelectSlotCommand.Execute((((Frame)sender).Content as Label).BindingContext);
            }
        }
    }
}
