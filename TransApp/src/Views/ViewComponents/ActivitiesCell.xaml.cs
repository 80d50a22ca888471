/*
 * Displays one activity as a card whose bindable properties each push their new value straight
 * into a named XAML element, so the cell holds no display state of its own beyond the bound
 * values. StartDate and EndDate are API-format strings read as UTC and shown in local time. Each
 * of their change handlers reads the other property, so whichever is set last decides the final
 * period text. IsActivityActive switches the card to a primary-colour "active" look, and the
 * action button forwards clicks to EndActivityCommand.
 */
using FFImageLoading.Transformations;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;
using TransApp.Helper;
using TransApp.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.ViewComponents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivitiesCell
    {
        public ActivitiesCell() => InitializeComponent();

        public static readonly BindableProperty ActivityIconSourceProperty =
            BindableProperty.Create(nameof(ActivityIconSource), typeof(string), typeof(ActivitiesCell),
                propertyChanged: ActivityIconSourcePropertyChanged);

        public string ActivityIconSource
        {
            get => (string)GetValue(ActivityIconSourceProperty);
            set => SetValue(ActivityIconSourceProperty, value);
        }

        /// <summary>
        /// Copies the new string into the icon's Source on every change, so the icon reloads
        /// whenever the bound path changes.
        /// </summary>
        static void ActivityIconSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ActivitiesCell cell) cell.ActivityIcon.Source = (string)newValue;
        }

        /// <summary>
        /// The default "Title" does not raise the change callback, so LblTitle keeps whatever text
        /// the XAML gives it until a value is bound or set.
        /// </summary>
        public static readonly BindableProperty ActivityCodeProperty =
        BindableProperty.Create(nameof(ActivityCode), typeof(string), typeof(ActivitiesCell), "Title", propertyChanged: AssignNewTitle);

        static void AssignNewTitle(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ActivitiesCell cell) cell.LblTitle.Text = (string)newValue;
        }

        public string ActivityCode
        {
            get => (string)GetValue(ActivityCodeProperty);
            set => SetValue(ActivityCodeProperty, value);
        }

        /// <summary>
        /// As with the title, the default "Description" never reaches LblDescription through the
        /// callback.
        /// </summary>
        public static readonly BindableProperty ActivityDescProperty =
        BindableProperty.Create(nameof(ActivityDesc), typeof(string), typeof(ActivitiesCell), "Description", propertyChanged: AssignNewDescription);


        static void AssignNewDescription(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ActivitiesCell cell) cell.LblDescription.Text = (string)newValue;
        }

        public string ActivityDesc
        {
            get => (string)GetValue(ActivityDescProperty);
            set => SetValue(ActivityDescProperty, value);
        }

        public static readonly BindableProperty IsActivityPeriodVisibleProperty =
       BindableProperty.Create(nameof(IsActivityPeriodVisible), typeof(bool), typeof(ActivitiesCell), true, propertyChanged: HideActivityPeriodLbl);

        /// <summary>
        /// Only the false case is handled: the label is hidden and its height forced to 0 so it
        /// takes no space. Setting the property back to true leaves the label as it was.
        /// </summary>
        static void HideActivityPeriodLbl(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ActivitiesCell cell)
            {
                if (!(bool)newValue)
                {
                    cell.LblAcitivityPeriod.IsVisible = (bool)newValue;
                    cell.LblAcitivityPeriod.HeightRequest = 0;
                }
            }
        }

        public bool IsActivityPeriodVisible
        {
            get => (bool)GetValue(IsActivityPeriodVisibleProperty);
            set => SetValue(IsActivityPeriodVisibleProperty, value);
        }

        public static readonly BindableProperty StartDateProperty =
        BindableProperty.Create(nameof(StartDate), typeof(string), typeof(ActivitiesCell), propertyChanged: ChangeStartTime);

        /// <summary>
        /// Builds the period text from the start time alone when EndDate is still null or empty,
        /// otherwise from both times. ParseExact gives an unspecified Kind, which ToLocalTime
        /// treats as UTC. A string that does not match Config.DateTimeApiFormat throws a
        /// FormatException out of the callback.
        /// </summary>
        static void ChangeStartTime(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ActivitiesCell cell && newValue != null)
            {
                string activityTime = (string)newValue;
                if (string.IsNullOrEmpty(cell.EndDate))
                {
                    DateTime TimeAsUTC = DateTime.ParseExact(activityTime, Config.DateTimeApiFormat, CultureInfo.InvariantCulture, DateTimeStyles.None);
                    DateTime time = TimeAsUTC.ToLocalTime();
                    // A start on today's local date gives "<start time> - <in progress>". A start
                    // on an earlier day gives two lines: today's date with the in-progress text,
                    // then the start date and time with the started text, e.g. a start at 22:30
                    // yesterday shows today's date, then yesterday's date and 22:30.
                    if (time.Date.Equals(DateTime.Today))
                    {
                        cell.LblAcitivityPeriod.Text = GetConvertedTimeString(time) + " - " + TransportResource.Rx("In_Progress");
                    }
                    else
                    {
                        cell.LblAcitivityPeriod.Text = $"{DateTime.Today.ToString("dd MMM yyyy")}" + " - " + $"{TransportResource.Rx("In_Progress")}\n{time.ToString("dd MMM yyyy")}" + " , " + GetConvertedTimeString(time) + " - " + $"{TransportResource.Rx("Started")}";
                    }
                }
                else
                {
                    // Both strings must match the API format here, since EndDate is non-empty in
                    // this branch.
                    DateTime startTimeAsUTC = DateTime.ParseExact(activityTime, Config.DateTimeApiFormat, CultureInfo.InvariantCulture, DateTimeStyles.None);
                    DateTime endTimeAsUTC = DateTime.ParseExact(cell.EndDate, Config.DateTimeApiFormat, CultureInfo.InvariantCulture, DateTimeStyles.None);
                    DateTime startTime = startTimeAsUTC.ToLocalTime();
                    DateTime endTime = endTimeAsUTC.ToLocalTime();
                    cell.LblAcitivityPeriod.Text = GetConvertedTimeString(startTime) + " - " + GetConvertedTimeString(endTime);
                }
            }
        }

        /// <summary>
        /// For the Thai culture only, an AM or PM suffix is appended from the 24-hour value: hour
        /// 13 gives "PM", hour 11 gives "AM". Any other culture gets the plain
        /// Config.TimeFormatToDisplay output.
        /// </summary>
        static string GetConvertedTimeString(DateTime activityTime)
        {
            if (CultureInfo.CurrentCulture.Name == Config.ThaiCultureName)
            {
                if (activityTime.Hour >= 12)
                {
                    return activityTime.ToString(Config.TimeFormatToDisplay) + "PM";

                }
                return activityTime.ToString(Config.TimeFormatToDisplay) + "AM";

            }
            return activityTime.ToString(Config.TimeFormatToDisplay);

        }

        public string StartDate
        {
            get => (string)GetValue(StartDateProperty);
            set => SetValue(StartDateProperty, value);
        }

        public static readonly BindableProperty EndDateProperty =
       BindableProperty.Create(nameof(EndDate), typeof(string), typeof(ActivitiesCell), propertyChanged: ChangeEndTime);

        /// <summary>
        /// A null EndDate is ignored, but an empty string counts as "still running" and rewrites
        /// the label as "&lt;start time&gt; - &lt;in progress&gt;". This branch has no today check,
        /// so it never produces the two-line text that the StartDate handler can show. Nothing
        /// happens until StartDate is non-null.
        /// </summary>
        static void ChangeEndTime(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ActivitiesCell cell && newValue != null)
            {
                string activityTime = (string)newValue;

                if (cell.StartDate != null)
                {
                    if (string.IsNullOrEmpty(activityTime))
                    {
                        // StartDate is only checked against null, so an empty StartDate reaches
                        // ParseExact and throws.
                        DateTime startTimeAsUTC = DateTime.ParseExact(cell.StartDate, Config.DateTimeApiFormat, CultureInfo.InvariantCulture, DateTimeStyles.None);
                        DateTime startTime = startTimeAsUTC.ToLocalTime();
                        cell.LblAcitivityPeriod.Text = GetConvertedTimeString(startTime) + " - " + TransportResource.Rx("In_Progress");
                    }
                    else
                    {
                        DateTime startTimeAsUTC = DateTime.ParseExact(cell.StartDate, Config.DateTimeApiFormat, CultureInfo.InvariantCulture, DateTimeStyles.None);
                        DateTime endTimeAsUTC = DateTime.ParseExact(activityTime, Config.DateTimeApiFormat, CultureInfo.InvariantCulture, DateTimeStyles.None);
                        DateTime startTime = startTimeAsUTC.ToLocalTime();
                        DateTime endTime = endTimeAsUTC.ToLocalTime();
                        cell.LblAcitivityPeriod.Text = GetConvertedTimeString(startTime) + " - " + GetConvertedTimeString(endTime);
                    }
                }
            }
        }

        public string EndDate
        {
            get => (string)GetValue(EndDateProperty);
            set => SetValue(EndDateProperty, value);
        }

        /// <summary>
        /// Applied to the card's border. Activating the cell later overwrites the border with
        /// Transparent.
        /// </summary>
        public static readonly BindableProperty CellBorderColorProperty =
        BindableProperty.Create(nameof(CellBorderColor), typeof(Color), typeof(ActivitiesCell), Color.Transparent, propertyChanged: ChangeCellBorderColor);

        static void ChangeCellBorderColor(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ActivitiesCell cell)
            {
                cell.CellBackground.BorderColor = (Color)newValue;
            }
        }

        public Color CellBorderColor
        {
            get => (Color)GetValue(CellBorderColorProperty);
            set => SetValue(CellBorderColorProperty, value);
        }

        /// <summary>
        /// This property has no change callback, so setting it does not touch any element from this
        /// code.
        /// </summary>
        public static readonly BindableProperty FontColorProperty =
       BindableProperty.Create(nameof(FontColor), typeof(Color), typeof(ActivitiesCell), Color.Black);

        public Color FontColor
        {
            get => (Color)GetValue(FontColorProperty);
            set => SetValue(FontColorProperty, value);
        }

        public static readonly BindableProperty IsActivityActiveProperty =
        BindableProperty.Create(nameof(IsActivityActive), typeof(bool), typeof(ActivitiesCell), false, propertyChanged: UpdateCellUI);

        /// <summary>
        /// Only a true value restyles the cell: primary background, on-primary text and icon base,
        /// the button text switched to the end label, and no border. A false value changes nothing,
        /// so the active look stays once applied.
        /// </summary>
        static void UpdateCellUI(BindableObject bindable, object oldValue, object newValue)
        {
            var cell = bindable as ActivitiesCell;
            // Writing the same value back through SetValue does not raise this callback again,
            // because a bindable property only notifies when its value actually changes.
            cell.IsActivityActive = (bool)newValue;
            if (bindable is ActivitiesCell && (bool)newValue)
            {
                cell.CellBackground.BackgroundColor = App.PrimaryColor;
                cell.ActivityIconBase.BackgroundColor = App.OnPrimaryColor;
                cell.ActionBtn.Text = TransportResource.Rx("End_InCaps");
                cell.ActionBtn.TextColor = Color.Black;
                cell.ActionBtn.BackgroundColor = App.OnPrimaryColor;
                cell.LblTitle.TextColor = App.OnPrimaryColor;
                cell.LblDescription.TextColor = App.OnPrimaryColor;
                cell.LblAcitivityPeriod.TextColor = App.OnPrimaryColor;
                cell.CellBackground.BorderColor = Color.Transparent;
                // The existing transformations are cleared before the tint is added, so repeated
                // activation leaves a single tint in the list rather than a growing stack.
                cell.ActivityIcon.Transformations.Clear();
                // Tints the icon with the primary colour as a solid colour, using the hex string
                // with alpha removed. The tinted icon then contrasts with the on-primary base
                // behind it.
                var color = new TintTransformation
                {
                    HexColor = GenericHelper.GetHexStringWithoutAlpha(App.PrimaryColor),
                    EnableSolidColor = true
                };
                cell.ActivityIcon.Transformations.Add(color);
            }

        }

        public bool IsActivityActive
        {
            get => (bool)GetValue(IsActivityActiveProperty);
            set => SetValue(IsActivityActiveProperty, value);
        }

        public static readonly BindableProperty IsActionBtnVisibleProperty =
        BindableProperty.Create(nameof(IsActionBtnVisible), typeof(bool), typeof(ActivitiesCell), true, propertyChanged: HideActionBtn);

        /// <summary>
        /// Like the period label, the button is only ever hidden here. Setting the property back to
        /// true does not show it again.
        /// </summary>
        static void HideActionBtn(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ActivitiesCell cell)
            {
                if (!(bool)newValue)
                {
                    cell.ActionBtn.IsVisible = (bool)newValue;
                }
            }
        }
        public bool IsActionBtnVisible
        {
            get => (bool)GetValue(IsActionBtnVisibleProperty);
            set => SetValue(IsActionBtnVisibleProperty, value);
        }

        /// <summary>
        /// Has no default and no callback, so it stays null until bound, and the click handler
        /// below then does nothing.
        /// </summary>
        public static readonly BindableProperty EndActivityCommandProperty =
        BindableProperty.Create(nameof(EndActivityCommand), typeof(ICommand), typeof(ActivitiesCell));


        public ICommand EndActivityCommand
        {
            get => (ICommand)GetValue(EndActivityCommandProperty);
            set => SetValue(EndActivityCommandProperty, value);
        }



        /// <summary>
        /// Runs the bound command with a null parameter and does not call CanExecute first, so any
        /// guard has to be inside the command's own Execute.
        /// </summary>
        void ActionBtn_OnClicked(object sender, EventArgs e)
        {
            EndActivityCommand?.Execute(null);
        }
    }
}
