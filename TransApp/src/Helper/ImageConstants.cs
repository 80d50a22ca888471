namespace TransApp.Helper
{
    /// <summary>
    /// Image sources of the app's icons: SVG files embedded in the app under Resources, read
    /// through the "imagetosvg" converter.
    /// </summary>
    public static class ImageConstants
    {
        /// <summary>
        /// Folder of the embedded icons; callers add ".name.svg" (activity icons are named after
        /// the lowercased activity code).
        /// </summary>
        public const string IconPath = "resource://TransApp.Resources";

        /// <summary>
        /// Joins IconPath, a dot, the name and ".svg"; the name must match the embedded file's name
        /// exactly, including case and underscores. ActivityDataModel.ImgResource builds this same
        /// pattern by hand from a lowercased activity code, since Svg is private, so a change to
        /// the pattern must be made in both places.
        /// </summary>
        static string Svg(string name) => IconPath + "." + name + ".svg";

        /// <summary>
        /// Svg is a method call, so these fields can only be static readonly, not const; they
        /// cannot serve where C# needs a constant, such as case labels or attribute arguments, but
        /// XAML x:Static can read them.
        /// </summary>
        public static readonly string AbortIcon = Svg("abort");
        public static readonly string ActiveDriverActivityIcon = Svg("active_driver_activity");
        public static readonly string ActivityLogPopupIcon = Svg("activity_log_popup");
        public static readonly string ActivityPopupIcon = Svg("activity_popup");
        public static readonly string AddAttachmentIcon = Svg("add_attachment");
        public static readonly string AlertIcon = Svg("alert");
        public static readonly string AttachFileIcon = Svg("attach_file");
        public static readonly string AttachmentsIcon = Svg("attachments");
        public static readonly string BYLogo_White = Svg("bylogo_white");
        public static readonly string BackIcon = Svg("back");
        public static readonly string CallIcon = Svg("call");
        public static readonly string ChatIcon = Svg("chat");
        public static readonly string CheckIcon = Svg("check");
        public static readonly string ClockIcon = Svg("clock");
        public static readonly string CloseIcon = Svg("close");
        /// <summary>
        /// CloseIcon_White is a separate file from CloseIcon, not a tint of it; DoneIconWhite below
        /// works the same way.
        /// </summary>
        public static readonly string CloseIcon_White = Svg("close_white");
        public static readonly string CompletedCornerBannerIcon = Svg("completed_corner_banner");
        public static readonly string CompletedTripsIcon = Svg("completed_trips");
        public static readonly string ContactIcon = Svg("contact");
        public static readonly string CupIcon = Svg("cup");
        public static readonly string CurrentLocationIcon = Svg("current_location");
        public static readonly string DeleteIcon = Svg("delete");
        public static readonly string DoneIcon = Svg("done");
        public static readonly string DoneIconWhite = Svg("done_white");
        /// <summary>
        /// The file name drops the word break of the field name: ETAIcon reads "etaicon", and
        /// PODIcon below reads "podicon".
        /// </summary>
        public static readonly string ETAIcon = Svg("etaicon");
        public static readonly string ExpandLessIcon = Svg("expand_less");
        public static readonly string ExpandMoreIcon = Svg("expand_more");
        public static readonly string ExpandMoreSearchIcon = Svg("expand_more_search");
        public static readonly string GalleryIcon = Svg("gallery");
        public static readonly string InactiveDriverActivityIcon = Svg("inactive_driver_activity");
        public static readonly string InfoIcon = Svg("info");
        public static readonly string LocationPointIcon = Svg("location_point");
        public static readonly string LogOutIcon = Svg("log_out");
        public static readonly string MenuIcon = Svg("menu");
        public static readonly string MoreIcon = Svg("more");
        public static readonly string MyTripsIcon = Svg("my_trips");
        public static readonly string NavigateToNextIcon = Svg("navigate_to_next");
        public static readonly string NextIcon = Svg("next");
        public static readonly string NextIcon_Blue = Svg("next_blue");
        public static readonly string NotificationBellIcon = Svg("notification_bell");
        public static readonly string PODIcon = Svg("podicon");
        public static readonly string PathIcon = Svg("path");
        /// <summary>
        /// Unlike its neighbours this field has no Icon suffix; it is an image path, not the
        /// language-pack key Constant.Pending.
        /// </summary>
        public static readonly string Pending = Svg("pending");
        public static readonly string PlusIcon = Svg("plus");
        public static readonly string ProfileIcon = Svg("profile");
        public static readonly string Radio_Empty = Svg("radio_empty");
        public static readonly string Radio_Filled = Svg("radio_filled");
        public static readonly string RelayDriverIcon = Svg("relay_driver");
        public static readonly string RoundTripIcon = Svg("round_trip");
        public static readonly string SearchIcon = Svg("search");
        public static readonly string SearchIcon_Gray = Svg("search_gray");
        public static readonly string SettingsIcon = Svg("settings");
        public static readonly string SkipIcon = Svg("skip");
        public static readonly string SkippedCornerBannerIcon = Svg("skipped_corner_banner");
        public static readonly string Status_LeftCorner_BannerIcon = Svg("status_left_corner_banner");
        public static readonly string Status_RightCorner_BannerIcon = Svg("status_right_corner_banner");
        public static readonly string TeamDriverIcon = Svg("team_driver");
        public static readonly string TenderIcon = Svg("tender");
        /// <summary>
        /// GenericHelper.CreateCustomWebPageMenuItem gives every custom web page menu item this
        /// icon.
        /// </summary>
        public static readonly string TermsAndConditionsIcon = Svg("terms_and_conditions");
        public static readonly string ThumbsDownIcon = Svg("thumbs_down");
        public static readonly string TickIcon = Svg("tick");
        public static readonly string TrackingDetailsIcon = Svg("tracking_details");
        public static readonly string UnCheckIcon = Svg("un_check");
        public static readonly string UpcomingCornerBannerIcon = Svg("upcoming_corner_banner");
        /// <summary>
        /// Renaming a field leaves the file it points to unchanged; renaming an embedded file means
        /// changing the name passed to Svg here.
        /// </summary>
        public static readonly string ViewOnMapIcon = Svg("view_on_map");
    }
}
