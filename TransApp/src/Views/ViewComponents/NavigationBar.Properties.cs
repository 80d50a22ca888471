/*
 * Declares the bindable settings of the navigation bar: a title with its background colour and
 * font attributes, a user name and detail line, boolean flags that show or hide individual icons,
 * and commands for taps on those icons. Each value lives in a static BindableProperty registered
 * with Xamarin.Forms. The instance property beside it only casts and forwards to GetValue or
 * SetValue. Every registration except TitleLabelFontAttributesProperty names a static change
 * callback. Xamarin.Forms runs that callback only when a newly set value differs from the stored
 * one, and never for the registered default itself.
 */
using TransApp.Utility;
using Xamarin.Forms;

namespace TransApp.Views.ViewComponents
{
    public partial class NavigationBar : ContentView
    {
        /// <summary>
        /// Registers the bar background colour with a default of opaque black, parsed from the hex
        /// string. The callback handles later changes only, so a page that never sets this colour
        /// keeps black without the callback ever running.
        /// </summary>
        public static readonly BindableProperty TitleBackgroundColorProperty = BindableProperty.Create(nameof(TitleBackgroundColor), typeof(Color), typeof(ContentView), Color.FromHex("#000000"), propertyChanged: TitleBackgroundColorPropertyChanged);

        /// <summary>
        /// nameof ties the registered name to the Title property, so XAML bindings and property
        /// lookups both use "Title". The value shown before anything is set is the literal default
        /// string "HomePage".
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(NavigationBar), "HomePage", propertyChanged: TitlePropertyChanged);

        /// <summary>
        /// Icon flags default to false, so the icon stays hidden unless a page opts in. Setting
        /// true and then false runs the callback twice. Setting false on a fresh bar runs it not at
        /// all, because the stored value does not change.
        /// </summary>
        public static readonly BindableProperty ShowNotificationIconProperty = BindableProperty.Create(nameof(ShowNotificationIcon), typeof(bool), typeof(ContentView), false, propertyChanged: ShowNotificationIconPropertyChanged);

        public static readonly BindableProperty ShowSearchIconProperty = BindableProperty.Create(nameof(ShowSearchIcon), typeof(bool), typeof(ContentView), false, propertyChanged: ShowSearchIconPropertyChanged);

        public static readonly BindableProperty ShowAddIconProperty = BindableProperty.Create(nameof(ShowAddIcon), typeof(bool), typeof(ContentView), false, propertyChanged: ShowAddIconPropertyChanged);

        public static readonly BindableProperty ShowMoreIconProperty = BindableProperty.Create(nameof(ShowMoreIcon), typeof(bool), typeof(ContentView), false, propertyChanged: ShowMoreIconPropertyChanged);

        public static readonly BindableProperty ShowDeleteIconProperty = BindableProperty.Create(nameof(ShowDeleteIcon), typeof(bool), typeof(NavigationBar), false, propertyChanged: ShowDeleteIconPropertyChanged);

        public static readonly BindableProperty ShowCancelIconProperty = BindableProperty.Create(nameof(ShowCancelIcon), typeof(bool), typeof(NavigationBar), false, propertyChanged: ShowCancelIconPropertyChanged);

        public static readonly BindableProperty ShowDoneIconProperty = BindableProperty.Create(nameof(ShowDoneIcon), typeof(bool), typeof(ContentView), false, propertyChanged: ShowDoneIconPropertyChanged);

        public static readonly BindableProperty ShowTeaBreakIconProperty = BindableProperty.Create(nameof(ShowTeaBreakIcon), typeof(bool), typeof(ContentView), false, propertyChanged: ShowTeaBreakIconPropertyChanged);

        /// <summary>
        /// ShowTitle and ShowBackIcon are the only flags that default to true. A bar therefore
        /// shows its title and back icon until a page sets them to false, and that is the first
        /// change their callbacks see.
        /// </summary>
        public static readonly BindableProperty ShowTitleProperty = BindableProperty.Create(nameof(ShowTitle), typeof(bool), typeof(NavigationBar), true, propertyChanged: ShowTitlePropertyChanged);

        public static readonly BindableProperty ShowUserPicProperty = BindableProperty.Create(nameof(ShowUserPic), typeof(bool), typeof(ContentView), false, propertyChanged: ShowUserPicPropertyChanged);

        public static readonly BindableProperty ShowBackIconProperty = BindableProperty.Create(nameof(ShowBackIcon), typeof(bool), typeof(NavigationBar), true, propertyChanged: ShowBackIconPropertyChanged);

        /// <summary>
        /// UserName defaults to a single space and UserDetail to "123456". Both are plain strings,
        /// so null can also be set, and it reaches the callback as the new value.
        /// </summary>
        public static readonly BindableProperty UserNameProperty = BindableProperty.Create(nameof(UserName), typeof(string), typeof(NavigationBar), " ", propertyChanged: UserNamePropertyChanged);

        public static readonly BindableProperty UserDetailProperty = BindableProperty.Create(nameof(UserDetail), typeof(string), typeof(NavigationBar), "123456", propertyChanged: UserDetailPropertyChanged);

        public static readonly BindableProperty ShowActivityIconProperty = BindableProperty.Create(nameof(ShowActivityIcon), typeof(bool), typeof(ContentView), false, propertyChanged: ShowActivityIconPropertyChanged);

        public static readonly BindableProperty ShowInactiveActivityIconProperty = BindableProperty.Create(nameof(ShowInactiveActivityIcon), typeof(bool), typeof(ContentView), false, propertyChanged: ShowInactiveActivityIconPropertyChanged);

        public static readonly BindableProperty ShowActivityLogIconProperty = BindableProperty.Create(nameof(ShowActivityLogIcon), typeof(bool), typeof(ContentView), false, propertyChanged: ShowActivityLogIconPropertyChanged);

        /// <summary>
        /// This is the only flag registered with BindingMode.TwoWay as its default mode. A binding
        /// that gives no mode of its own therefore also writes changes made on the bar back to its
        /// source. The null in the next argument means no validation callback checks incoming
        /// values.
        /// </summary>
        public static readonly BindableProperty ShowAddActivityIconProperty = BindableProperty.Create(nameof(ShowAddActivityIcon), typeof(bool), typeof(ContentView), false, BindingMode.TwoWay, null, propertyChanged: ShowAddActivityIconPropertyChanged);

        /// <summary>
        /// This is the only registration without a change callback; its default is bold. A new
        /// value is stored and raises PropertyChanged for bindings, but no callback of its own
        /// runs.
        /// </summary>
        public static readonly BindableProperty TitleLabelFontAttributesProperty = BindableProperty.Create(nameof(TitleLabelFontAttributes), typeof(FontAttributes), typeof(NavigationBar), FontAttributes.Bold);

        public static readonly BindableProperty ShowQRScanIconProperty = BindableProperty.Create(nameof(ShowQRScanIcon), typeof(bool), typeof(NavigationBar), false, propertyChanged: ShowQRScanIconPropertyChanged);

        /// <summary>
        /// Command properties default to null, meaning no command is attached for that icon until a
        /// page binds one. Each change reaches its callback as an old and new value pair, including
        /// a reset back to null.
        /// </summary>
        public static readonly BindableProperty MoreIconClickedCommandProperty = BindableProperty.Create(nameof(MoreIconClickedCommand), typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: MoreIconClickedCommandUpdated);

        public static readonly BindableProperty DeleteIconClickedCommandProperty = BindableProperty.Create(nameof(DeleteIconClickedCommand), typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: DeleteIconClickedCommandUpdated);

        public static readonly BindableProperty AddIconClickedCommandProperty = BindableProperty.Create(nameof(AddIconClickedCommand), typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: AddIconClickedCommandUpdated);

        public static readonly BindableProperty CancelIconClickedCommandProperty = BindableProperty.Create(nameof(CancelIconClickedCommand), typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: CancelIconClickedCommandUpdated);

        public static readonly BindableProperty DoneIconClickedCommandProperty = BindableProperty.Create(nameof(DoneIconClickedCommand), typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: DoneIconClickedCommandUpdated);

        /// <summary>
        /// The property is spelled QrScanIconClickedCommand while its callback is
        /// QRScanIconClickedCommandUpdated. XAML bindings must use the property's spelling, since
        /// nameof fixes the registered name.
        /// </summary>
        public static readonly BindableProperty QrScanIconClickedCommandProperty = BindableProperty.Create(nameof(QrScanIconClickedCommand), typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: QRScanIconClickedCommandUpdated);

        public static readonly BindableProperty ActivityIconClickedCommandProperty = BindableProperty.Create(nameof(ActivityIconClickedCommand), typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: ActivityIconClickedCommandUpdated);

        public static readonly BindableProperty MenuIconClickedCommandProperty = BindableProperty.Create(nameof(MenuIconClickedCommand), typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: MenuIconClickedCommandUpdated);

        public static readonly BindableProperty AddActivityIconClickedCommandProperty = BindableProperty.Create(nameof(AddActivityIconClickedCommand), typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: AddActivityIconClickedCommandUpdated);

        public static readonly BindableProperty BellIconClickedCommandProperty = BindableProperty.Create(nameof(BellIconClickedCommand), typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: BellIconClickedCommandUpdated);

        /// <summary>
        /// Each wrapper below must stay a bare GetValue/SetValue pair. XAML and bindings write
        /// through SetValue directly and bypass these setters, so logic added to a setter would not
        /// run for them. Put reactions to a change in the registered callbacks instead.
        /// </summary>
        public Color TitleBackgroundColor
        {
            // The cast always finds a Color, because the property is registered with type Color
            // and a Color default.
            get => (Color)GetValue(TitleBackgroundColorProperty);
            set => SetValue(TitleBackgroundColorProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public bool ShowNotificationIcon
        {
            // The cast to bool holds because the property is registered as bool with a bool
            // default, so the store never holds another type here.
            get => (bool)GetValue(ShowNotificationIconProperty);
            set => SetValue(ShowNotificationIconProperty, value);
        }

        public bool ShowSearchIcon
        {
            get => (bool)GetValue(ShowSearchIconProperty);
            set => SetValue(ShowSearchIconProperty, value);
        }

        public bool ShowAddIcon
        {
            get => (bool)GetValue(ShowAddIconProperty);
            set => SetValue(ShowAddIconProperty, value);
        }

        public bool ShowMoreIcon
        {
            get => (bool)GetValue(ShowMoreIconProperty);
            set => SetValue(ShowMoreIconProperty, value);
        }

        public bool ShowDeleteIcon
        {
            get => (bool)GetValue(ShowDeleteIconProperty);
            set => SetValue(ShowDeleteIconProperty, value);
        }

        public bool ShowCancelIcon
        {
            get => (bool)GetValue(ShowCancelIconProperty);
            set => SetValue(ShowCancelIconProperty, value);
        }

        public bool ShowDoneIcon
        {
            get => (bool)GetValue(ShowDoneIconProperty);
            set => SetValue(ShowDoneIconProperty, value);
        }

        public bool ShowTeaBreakIcon
        {
            get => (bool)GetValue(ShowTeaBreakIconProperty);
            set => SetValue(ShowTeaBreakIconProperty, value);
        }

        /// <summary>
        /// Setting this to its current value does nothing visible: the store sees no change, so
        /// neither PropertyChanged nor the callback fires.
        /// </summary>
        public bool ShowTitle
        {
            get => (bool)GetValue(ShowTitleProperty);
            set => SetValue(ShowTitleProperty, value);
        }

        public bool ShowUserPic
        {
            get => (bool)GetValue(ShowUserPicProperty);
            set => SetValue(ShowUserPicProperty, value);
        }

        public bool ShowBackIcon
        {
            get => (bool)GetValue(ShowBackIconProperty);
            set => SetValue(ShowBackIconProperty, value);
        }

        public string UserName
        {
            // Returns the string last set, which may be null. Only the untouched default is the
            // single space.
            get => (string)GetValue(UserNameProperty);
            set => SetValue(UserNameProperty, value);
        }

        public string UserDetail
        {
            // Returns "123456" until a value is set, because that is the registered default.
            get => (string)GetValue(UserDetailProperty);
            set => SetValue(UserDetailProperty, value);
        }

        public bool ShowActivityIcon
        {
            get => (bool)GetValue(ShowActivityIconProperty);
            set => SetValue(ShowActivityIconProperty, value);
        }

        public bool ShowInactiveActivityIcon
        {
            get => (bool)GetValue(ShowInactiveActivityIconProperty);
            set => SetValue(ShowInactiveActivityIconProperty, value);
        }

        public bool ShowActivityLogIcon
        {
            get => (bool)GetValue(ShowActivityLogIconProperty);
            set => SetValue(ShowActivityLogIconProperty, value);
        }

        public bool ShowAddActivityIcon
        {
            // Because of the two-way default mode, assigning this from code inside the bar also
            // updates a view-model property bound without an explicit mode.
            get => (bool)GetValue(ShowAddActivityIconProperty);
            set => SetValue(ShowAddActivityIconProperty, value);
        }

        /// <summary>
        /// FontAttributes is a flags enum, so combined values such as Bold | Italic can be stored
        /// here as one value.
        /// </summary>
        public FontAttributes TitleLabelFontAttributes
        {
            get => (FontAttributes)GetValue(TitleLabelFontAttributesProperty);
            set => SetValue(TitleLabelFontAttributesProperty, value);
        }

        public bool ShowQRScanIcon
        {
            get => (bool)GetValue(ShowQRScanIconProperty);
            set => SetValue(ShowQRScanIconProperty, value);
        }

        public TrackCommand MoreIconClickedCommand
        {
            // Returns null until a command is set or bound. Code reading this must check for null
            // before calling into the command.
            get => (TrackCommand)GetValue(MoreIconClickedCommandProperty);
            set => SetValue(MoreIconClickedCommandProperty, value);
        }

        public TrackCommand DeleteIconClickedCommand
        {
            get => (TrackCommand)GetValue(DeleteIconClickedCommandProperty);
            set => SetValue(DeleteIconClickedCommandProperty, value);
        }

        public TrackCommand AddIconClickedCommand
        {
            get => (TrackCommand)GetValue(AddIconClickedCommandProperty);
            set => SetValue(AddIconClickedCommandProperty, value);
        }

        public TrackCommand CancelIconClickedCommand
        {
            get => (TrackCommand)GetValue(CancelIconClickedCommandProperty);
            set => SetValue(CancelIconClickedCommandProperty, value);
        }

        public TrackCommand DoneIconClickedCommand
        {
            get => (TrackCommand)GetValue(DoneIconClickedCommandProperty);
            set => SetValue(DoneIconClickedCommandProperty, value);
        }

        public TrackCommand QrScanIconClickedCommand
        {
            // The getter uses the same property object as the registration above, so reads and
            // writes refer to the one stored value whichever spelling a caller sees.
            get => (TrackCommand)GetValue(QrScanIconClickedCommandProperty);
            set => SetValue(QrScanIconClickedCommandProperty, value);
        }

        public TrackCommand ActivityIconClickedCommand
        {
            get => (TrackCommand)GetValue(ActivityIconClickedCommandProperty);
            set => SetValue(ActivityIconClickedCommandProperty, value);
        }

        public TrackCommand MenuIconClickedCommand
        {
            get => (TrackCommand)GetValue(MenuIconClickedCommandProperty);
            set => SetValue(MenuIconClickedCommandProperty, value);
        }

        public TrackCommand AddActivityIconClickedCommand
        {
            get => (TrackCommand)GetValue(AddActivityIconClickedCommandProperty);
            set => SetValue(AddActivityIconClickedCommandProperty, value);
        }

        public TrackCommand BellIconClickedCommand
        {
            // Like the other command wrappers, this returns null when nothing was set, because the
            // registration default is null.
            get => (TrackCommand)GetValue(BellIconClickedCommandProperty);
            set => SetValue(BellIconClickedCommandProperty, value);
        }
    }
}
