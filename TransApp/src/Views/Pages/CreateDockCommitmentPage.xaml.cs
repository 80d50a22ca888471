/*
 * Builds, in code, a Xamarin.Forms page for choosing a dock appointment: a date, a start time and
 * a duration, under a header for the current stop and above a button that runs the view model's
 * find-slots command. The constructor calls InitializeComponent, which creates the date picker,
 * time picker and slider first, registers them by name, and then assembles the layout through the
 * Create helpers; those helpers configure the same fields, so the fields must exist before any
 * helper runs. Most values are bound by path to the CreateDockCommitmentBaseViewModel set as
 * BindingContext, and colors come from dynamic resources. Within this page, the duration text is
 * rewritten only when a slider drag ends.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using FFImageLoading.Svg.Forms;
using TransApp.Base;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.ViewModels.Common;
using TransApp.Views.CustomControls;
using TransApp.Views.ViewComponents;

namespace TransApp.Views.Pages
{
    public partial class CreateDockCommitmentPage : BaseContentPage
    {
        /// <summary>
        /// Embedded SVG resource path for the expand icon; CreateExpandImage turns it into an image
        /// source with FFImageLoading's converter each time it builds an icon.
        /// </summary>
        private const string ExpandImageSource = "resource://TransApp.Resources.expand.svg";

        /// <summary>
        /// The three controls are created at the start of InitializeComponent and configured later
        /// by the section builders, so those builders depend on that creation happening first.
        /// </summary>
        private CustomDatePicker datePicker;
        private CustomTimePicker timePicker;
        private Slider slider;

        public CreateDockCommitmentPage(CreateDockCommitmentBaseViewModel viewModel)
        {
            InitializeComponent();
            // The context is assigned after the visual tree exists, so every path binding created
            // during InitializeComponent resolves against this view model at this point.
            BindingContext = viewModel;
        }

        /// <summary>
        /// The duration label follows the slider once a drag ends: 135 minutes reads "2 Hour 15 Minutes".
        /// </summary>
        private void Slider_ValueChanged(object sender, EventArgs e)
        {
            if (BindingContext is CreateDockCommitmentBaseViewModel viewModel)
            {
                // The slider produces a continuous double, so it is rounded to whole minutes
                // first; a drag ending at 134.6 gives 135.
                var minutes = Math.Round(slider.Value);
                // Floor of minutes/60 gives the hours and minutes % 60 the remainder. At the
                // slider bounds, 10 gives "0 Hour 10 Minutes" and 360 gives "6 Hour 0 Minutes".
                // The unit words come from TransportResource.Rx and do not change for singular
                // values.
                viewModel.SelectedValueForSlider = Math.Floor(minutes / 60) + " " + TransportResource.Rx("Hour") + " " + minutes % 60 + " " + TransportResource.Rx("Minutes");
            }
        }

        /// <summary>
        /// Reuses an existing name scope or creates one, then registers the three named controls.
        /// It hides the back button, binds the title view to DockPageTitle and fills an
        /// AbsoluteLayout with the page stack using proportional bounds 0,0,1,1. The LoadingView is
        /// added after the page stack so it is drawn on top of it. The three star rows of the main
        /// grid share its height equally, and the footer button is bound to the FindSlotsClicked
        /// command.
        /// </summary>
        private void InitializeComponent()
        {
            datePicker = new CustomDatePicker();
            timePicker = new CustomTimePicker();
            slider = new Slider();

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterNamedElement(nameScope, "datePicker", datePicker);
            RegisterNamedElement(nameScope, "timePicker", timePicker);
            RegisterNamedElement(nameScope, "slider", slider);

            NavigationPage.SetHasBackButton(this, false);
            SetDynamicResource(BackgroundColorProperty, "BackgroundColor");

            var navigationBar = new NavigationBar();
            navigationBar.SetBinding(NavigationBar.TitleProperty, new Binding("DockPageTitle"));
            NavigationPage.SetTitleView(this, navigationBar);

            var rootLayout = new AbsoluteLayout();

            var pageStack = new StackLayout { Spacing = 0 };
            AbsoluteLayout.SetLayoutBounds(pageStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(pageStack, AbsoluteLayoutFlags.All);
            pageStack.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");

            var entityIdView = new EntityIdView();
            entityIdView.SetBinding(HeightRequestProperty, new Binding(".", source: AppConstants.LoadIdHeightRequest));
            entityIdView.SetBinding(TranslationYProperty, new Binding(".", source: AppConstants.LoadIdTranslationY));
            entityIdView.SetBinding(IsVisibleProperty, new Binding("ShowEntityIdView"));
            pageStack.Children.Add(entityIdView);

            pageStack.Children.Add(CreateHeader());

            var separator = new BoxView
            {
                Margin = new Thickness(0, 0, 0, 0),
                AutomationId = "AID_CreateDock_BoxView"
            };
            separator.SetBinding(HeightRequestProperty, new Binding(".", source: AppConstants.BoxviewHeightRequest));
            separator.SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
            pageStack.Children.Add(separator);

            var mainStack = new StackLayout
            {
                Padding = new Thickness(10, 40, 10, 5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                AutomationId = "AID_CreateDock_MainStack"
            };
            mainStack.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");

            var mainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                AutomationId = "AID_CreateDock_MainGrid"
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            mainGrid.Children.Add(CreateAppointmentDateSection());
            mainGrid.Children.Add(CreateStartTimeSection());
            mainGrid.Children.Add(CreateDurationSection());

            mainStack.Children.Add(mainGrid);
            pageStack.Children.Add(mainStack);

            var footerStack = new StackLayout { VerticalOptions = LayoutOptions.EndAndExpand };
            footerStack.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");
            footerStack.Padding = new Thickness(10);

            var findSlotsButton = new Button
            {
                HeightRequest = 45,
                CornerRadius = 20,
                AutomationId = "AID_CreateDock_FindSlots_btn"
            };
            findSlotsButton.SetDynamicResource(Button.TextColorProperty, "OnPrimaryColor");
            findSlotsButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            findSlotsButton.Text = Translate("FIND_SLOTS");
            findSlotsButton.SetDynamicResource(StyleProperty, "buttonPositiveStyle");
            findSlotsButton.SetDynamicResource(BackgroundColorProperty, "PrimaryColor");
            findSlotsButton.SetBinding(Button.CommandProperty, new Binding("FindSlotsClicked"));
            footerStack.Children.Add(findSlotsButton);

            pageStack.Children.Add(footerStack);

            rootLayout.Children.Add(pageStack);
            rootLayout.Children.Add(new LoadingView());

            Content = rootLayout;
        }

        /// <summary>
        /// Lays out a single horizontal row: a round badge with the stop initial, the stop name and
        /// location beside it, and the stops count pushed to the right.
        /// </summary>
        private View CreateHeader()
        {
            var headerContainer = new StackLayout { VerticalOptions = LayoutOptions.Start };

            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 5, 10, 5)
            };
            header.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");

            var stopInfo = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            // A 30 by 30 frame with corner radius 15 (half its size) is drawn as a circle around
            // the initial.
            var stopTypeFrame = new Frame
            {
                HeightRequest = 30,
                WidthRequest = 30,
                CornerRadius = 15,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            stopTypeFrame.SetDynamicResource(BackgroundColorProperty, "PrimaryVariantColor");

            var stopTypeLabel = new Label { AutomationId = "AID_StopDetailPage_StopType" };
            stopTypeLabel.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");
            // The cast to double fails if the font14 resource holds another type.
            stopTypeLabel.FontSize = (double)GetStaticResource("font14");
            stopTypeLabel.SetBinding(Label.TextProperty, new Binding("CurrentStop.StopInitial"));
            stopTypeLabel.FontAttributes = FontAttributes.Bold;
            stopTypeLabel.HorizontalOptions = LayoutOptions.Center;
            stopTypeLabel.VerticalOptions = LayoutOptions.Center;
            stopTypeFrame.Content = stopTypeLabel;
            stopInfo.Children.Add(stopTypeFrame);

            var stopDetails = new StackLayout { Spacing = 3 };
            stopDetails.Children.Add(CreateStopDetailLabel("CurrentStop.StopName", "AID_CreateDock_StopName"));
            stopDetails.Children.Add(CreateStopDetailLabel("CurrentStop.StopLocation", "AID_CreateDock_Location"));
            stopInfo.Children.Add(stopDetails);

            header.Children.Add(stopInfo);

            // Because stopInfo uses StartAndExpand and takes the spare width, this End-aligned
            // stack stays at the right edge.
            var countStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };

            var countLabel = new Label();
            countLabel.SetBinding(Label.TextProperty, new Binding("StopsCount"));
            countLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceVariantColor");
            countLabel.FontSize = (double)GetStaticResource("font14");
            countLabel.HorizontalOptions = LayoutOptions.End;
            countLabel.HorizontalTextAlignment = TextAlignment.End;
            countLabel.VerticalOptions = LayoutOptions.Center;
            countLabel.AutomationId = "AID_CreateDock_Count";
            countLabel.VerticalTextAlignment = TextAlignment.Center;
            countStack.Children.Add(countLabel);

            header.Children.Add(countStack);
            headerContainer.Children.Add(header);

            return headerContainer;
        }

        /// <summary>
        /// Shared style for the name and location lines; only the binding path and automation id
        /// differ between them.
        /// </summary>
        private Label CreateStopDetailLabel(string bindingPath, string automationId)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, new Binding(bindingPath));
            label.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            label.HorizontalOptions = LayoutOptions.StartAndExpand;
            label.HorizontalTextAlignment = TextAlignment.Start;
            label.VerticalTextAlignment = TextAlignment.Center;
            label.VerticalOptions = LayoutOptions.Center;
            label.FontSize = (double)GetStaticResource("font14");
            label.AutomationId = automationId;
            label.FontFamily = (string)GetStaticResource("regularRoboto");
            return label;
        }

        /// <summary>
        /// Occupies grid row 0 and pairs the bound date picker with an expand icon.
        /// </summary>
        private View CreateAppointmentDateSection()
        {
            var appointmentStack = new StackLayout
            {
                AutomationId = "AID_CreateDock_Appointment_stack",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(appointmentStack, 0);
            Grid.SetColumn(appointmentStack, 0);

            appointmentStack.Children.Add(CreateSectionTitle("Appointment_Date", "AID_CreateDock_AppointmentDate"));

            var pickerStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                AutomationId = "AID_CreateDock_DatePicker_Stack",
                HorizontalOptions = LayoutOptions.Center
            };

            datePicker.WidthRequest = 140;
            datePicker.SetBinding(DatePicker.MinimumDateProperty, new Binding("MinDate", BindingMode.TwoWay));
            datePicker.SetBinding(DatePicker.DateProperty, new Binding("AppointmentDate"));
            datePicker.HorizontalOptions = LayoutOptions.FillAndExpand;
            datePicker.Margin = new Thickness(0);
            datePicker.SetDynamicResource(DatePicker.TextColorProperty, "PrimaryVariantColor");
            datePicker.FontSize = 24;
            datePicker.AutomationId = "AID_CreateDock_DatePicker";
            datePicker.SetDynamicResource(DatePicker.FontFamilyProperty, "regularRoboto");
            pickerStack.Children.Add(datePicker);

            // Tapping the icon runs DatePickerTappedCommand and passes the date picker control
            // itself as the command parameter.
            pickerStack.Children.Add(CreateExpandImage("AID_CreateDock_DatePicker_Expand", "DatePickerTappedCommand", datePicker));

            appointmentStack.Children.Add(pickerStack);
            return appointmentStack;
        }

        private View CreateStartTimeSection()
        {
            var startTimeStack = new StackLayout
            {
                AutomationId = "AID_CreateDock_StartTime_Stack",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Grid row 1, below the date section.
            Grid.SetRow(startTimeStack, 1);
            Grid.SetColumn(startTimeStack, 0);

            startTimeStack.Children.Add(CreateSectionTitle("Start_Time", "AID_CreateDock_StartTime"));

            var pickerStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };

            timePicker.Margin = new Thickness(0);
            // Shows the time as a 24-hour value with two-digit hours and minutes, so 2:05 PM reads
            // 14:05.
            timePicker.Format = "HH:mm";
            timePicker.SetBinding(TimePicker.TimeProperty, new Binding("StartTime"));
            timePicker.SetDynamicResource(TimePicker.TextColorProperty, "PrimaryVariantColor");
            timePicker.FontSize = 24;
            timePicker.AutomationId = "AID_CreateDock_TimePicker";
            timePicker.SetDynamicResource(TimePicker.FontFamilyProperty, "regularRoboto");
            pickerStack.Children.Add(timePicker);

            // As with the date, the icon's command receives the time picker control as its
            // parameter.
            pickerStack.Children.Add(CreateExpandImage("AID_CreateDock_Expand_TimePicker", "TimePickerTappedCommand", timePicker));

            startTimeStack.Children.Add(pickerStack);
            return startTimeStack;
        }

        private View CreateDurationSection()
        {
            var durationStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                AutomationId = "AID_CreatDock_Duration_Stack",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Grid row 2, the last of the three star rows.
            Grid.SetRow(durationStack, 2);
            Grid.SetColumn(durationStack, 0);

            durationStack.Children.Add(CreateSectionTitle("Duration", "AID_CreateDock_Duration"));

            var sliderValueLabel = new Label();
            sliderValueLabel.SetBinding(Label.TextProperty, new Binding("SelectedValueForSlider"));
            sliderValueLabel.HorizontalTextAlignment = TextAlignment.Center;
            sliderValueLabel.VerticalTextAlignment = TextAlignment.Center;
            sliderValueLabel.HorizontalOptions = LayoutOptions.Center;
            sliderValueLabel.AutomationId = "AID_CreateDock_SliderValue";
            sliderValueLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryVariantColor");
            sliderValueLabel.FontSize = 18;
            sliderValueLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
            durationStack.Children.Add(sliderValueLabel);

            slider.AutomationId = "AID_CreateDock_Slider";
            slider.SetDynamicResource(Slider.ThumbColorProperty, "PrimaryColor");
            slider.SetDynamicResource(Slider.MaximumTrackColorProperty, "PrimaryColor");
            slider.SetDynamicResource(Slider.MinimumTrackColorProperty, "PrimaryVariantColor");
            // Maximum is set before Minimum because Xamarin.Forms rejects a Minimum that is not
            // below the current Maximum, and the default Maximum is 1.
            slider.Maximum = 360;
            // Together with Maximum, this gives a range of 10 to 360 minutes, which the fixed "10
            // min" and "6 hr" labels below mirror.
            slider.Minimum = 10;
            slider.Margin = new Thickness(30, 0, 30, 0);
            // The two-way binding keeps SliderValue current while the thumb moves, but the
            // formatted label text changes only through the DragCompleted handler attached next.
            slider.SetBinding(Slider.ValueProperty, new Binding("SliderValue", BindingMode.TwoWay));
            slider.DragCompleted += Slider_ValueChanged;
            durationStack.Children.Add(slider);

            var rangeStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                AutomationId = "AID_CreateDock_Values_stack",
                Margin = new Thickness(30, 0, 30, 0)
            };
            // Static end labels with fixed text; they are placed with the same 30-unit side
            // margins as the slider so they line up with its ends.
            rangeStack.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                AutomationId = "AID_CreateDock_Value_10",
                Text = "10 min"
            });
            rangeStack.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                AutomationId = "AID_CreateDock_Value_6",
                Text = "6 hr"
            });
            durationStack.Children.Add(rangeStack);

            return durationStack;
        }

        /// <summary>
        /// Builds a centered caption whose text is looked up through Translate; the size is fixed
        /// at 14 here rather than taken from the font14 resource.
        /// </summary>
        private Label CreateSectionTitle(string translationKey, string automationId)
        {
            var titleLabel = new Label
            {
                Text = Translate(translationKey),
                AutomationId = automationId,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            titleLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceVariantColor");
            titleLabel.FontSize = 14;
            titleLabel.SetDynamicResource(Label.FontFamilyProperty, "regularRoboto");
            return titleLabel;
        }

        /// <summary>
        /// Each call creates its own SVG image and tap recognizer. The command is bound by path on
        /// the view model, while the parameter is the given control instance, set directly rather
        /// than bound.
        /// </summary>
        private View CreateExpandImage(string automationId, string commandPath, View commandParameter)
        {
            var expandImage = new SvgCachedImage
            {
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(ExpandImageSource),
                Aspect = Aspect.AspectFit,
                HeightRequest = 20,
                AutomationId = automationId,
                WidthRequest = 20
            };

            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath));
            tapGesture.CommandParameter = commandParameter;
            tapGesture.NumberOfTapsRequired = 1;
            expandImage.GestureRecognizers.Add(tapGesture);

            return expandImage;
        }

        /// <summary>
        /// Registering the name lets lookups by name find the element. StyleId is filled with the
        /// same name only when it has no value yet, so an existing StyleId is kept.
        /// </summary>
        private static void RegisterNamedElement(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        private static string Translate(string key)
        {
            // The translation markup extension is invoked directly with a null service provider,
            // and its result is cast to string.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        /// <summary>
        /// Looks the key up in the page's own resources first and falls back to the application
        /// dictionary when the page has none or lacks the key.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
