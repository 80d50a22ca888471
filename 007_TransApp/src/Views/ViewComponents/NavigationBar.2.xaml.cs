using TransApp.Model;
using TransApp.Utility;
using Xamarin.Forms;

namespace TransApp.Views.ViewComponents
{
    public partial class NavigationBar : ContentView
    {
        /// <summary>
        /// Defaults to black. The handler runs only when the colour differs from the current value.
        /// </summary>
        public static readonly BindableProperty TitleBackgroundColorProperty = BindableProperty.Create(nameof(TitleBackgroundColor), typeof(Color), typeof(ContentView), Color.FromHex("#000000"), propertyChanged: TitleBackgroundColorPropertyChanged);

        /// <summary>
        /// The default title is used until a screen sets its own.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(NavigationBar), "HomePage", propertyChanged: TitlePropertyChanged);

        /// <summary>
        /// Icon flags default to false, so a screen shows only the icons it sets to true.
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
        /// Defaults to true, so the title shows unless a screen turns it off.
        /// </summary>
        public static readonly BindableProperty ShowTitleProperty = BindableProperty.Create(nameof(ShowTitle), typeof(bool), typeof(NavigationBar), true, propertyChanged: ShowTitlePropertyChanged);

        public static readonly BindableProperty ShowUserPicProperty = BindableProperty.Create(nameof(ShowUserPic), typeof(bool), typeof(ContentView), false, propertyChanged: ShowUserPicPropertyChanged);

        /// <summary>
        /// Defaults to true, so every screen gets a back icon unless it sets this to false.
        /// </summary>
        public static readonly BindableProperty ShowBackIconProperty = BindableProperty.Create(nameof(ShowBackIcon), typeof(bool), typeof(NavigationBar), true, propertyChanged: ShowBackIconPropertyChanged);

        /// <summary>
        /// The default is a single space, not an empty string.
        /// </summary>
        public static readonly BindableProperty UserNameProperty = BindableProperty.Create(nameof(UserName), typeof(string), typeof(NavigationBar), " ", propertyChanged: UserNamePropertyChanged);

        public static readonly BindableProperty UserDetailProperty = BindableProperty.Create(nameof(UserDetail), typeof(string), typeof(NavigationBar), "123456", propertyChanged: UserDetailPropertyChanged);

        /// <summary>
        /// The default is null. Setting null again is not a change, so the handler does not run for
        /// it.
        /// </summary>
        public static readonly BindableProperty ProfilePicProperty = BindableProperty.Create(nameof(ProfilePic), typeof(ImageSource), typeof(NavigationBar), null, propertyChanged: ProfilePicPropertyChanged);

        /// <summary>
        /// The default is null. The handler runs only when a different model instance is assigned.
        /// </summary>
        public static readonly BindableProperty UserProfileProperty = BindableProperty.Create(nameof(UserProfile), typeof(UserProfileModel), typeof(NavigationBar), null, propertyChanged: UserProfilePropertyChanged);

        public static readonly BindableProperty ShowActivityIconProperty = BindableProperty.Create(nameof(ShowActivityIcon), typeof(bool), typeof(ContentView), false, propertyChanged: ShowActivityIconPropertyChanged);

        /// <summary>
        /// This flag is separate from ShowActivityIcon, so a screen sets each one on its own.
        /// </summary>
        public static readonly BindableProperty ShowInactiveActivityIconProperty = BindableProperty.Create(nameof(ShowInactiveActivityIcon), typeof(bool), typeof(ContentView), false, propertyChanged: ShowInactiveActivityIconPropertyChanged);

        public static readonly BindableProperty ShowActivityLogIconProperty = BindableProperty.Create(nameof(ShowActivityLogIcon), typeof(bool), typeof(ContentView), false, propertyChanged: ShowActivityLogIconPropertyChanged);

        /// <summary>
        /// The default binding mode is TwoWay, so a value set on the control is written back to the
        /// bound source. This is the only property here that does that.
        /// </summary>
        public static readonly BindableProperty ShowAddActivityIconProperty = BindableProperty.Create(nameof(ShowAddActivityIcon), typeof(bool), typeof(ContentView), false, BindingMode.TwoWay, null, propertyChanged: ShowAddActivityIconPropertyChanged);

        /// <summary>
        /// No change callback is registered here, so, unlike the other properties, no handler runs
        /// when the font attributes change.
        /// </summary>
        public static readonly BindableProperty TitlleLabelFontAttributesProperty = BindableProperty.Create(nameof(TitleLabelFontAttributes), typeof(FontAttributes), typeof(NavigationBar), FontAttributes.Bold);

        public static readonly BindableProperty ShowQRScanIconProperty = BindableProperty.Create(nameof(ShowQRScanIcon), typeof(bool), typeof(NavigationBar), false, propertyChanged: ShowQRScanIconPropertyChanged);

        /// <summary>
        /// Each command property has its own change handler, which runs only when a new command is
        /// set, not on each tap.
        /// </summary>
        public static readonly BindableProperty MoreIconClickedCommandProperty = BindableProperty.Create("Command", typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: MoreIconClickedCommandUpdated);

        public static readonly BindableProperty DeleteIconClickedCommandProperty = BindableProperty.Create("Command", typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: DeleteIconClickedCommandUpdated);

        public static readonly BindableProperty AddIconClickedCommandProperty = BindableProperty.Create("Command", typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: AddIconClickedCommandUpdated);

        public static readonly BindableProperty CancelIconClickedCommandProperty = BindableProperty.Create("Command", typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: CancelIconClickedCommandUpdated);

        public static readonly BindableProperty DoneIconClickedCommandProperty = BindableProperty.Create("Command", typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: DoneIconClickedCommandUpdated);

        public static readonly BindableProperty QrScanIconClickedCommandProperty = BindableProperty.Create("Command", typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: QRScanIconClickedCommandUpdated);

        public static readonly BindableProperty ActivityIconClickedCommandProperty = BindableProperty.Create("Command", typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: ActivityIconClickedCommandUpdated);

        public static readonly BindableProperty MenuIconClickedCommandProperty = BindableProperty.Create("Command", typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: MenuIconClickedCommandUpdated);

        public static readonly BindableProperty AddActivityIconClickedCommandProperty = BindableProperty.Create("Command", typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: AddActivityIconClickedCommandUpdated);

        public static readonly BindableProperty BellIconClickedCommandProperty = BindableProperty.Create("Command", typeof(TrackCommand), typeof(NavigationBar), null, propertyChanged: BellIconClickedCommandUpdated);
    }
}
