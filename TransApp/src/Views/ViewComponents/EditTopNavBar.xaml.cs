using System;
using System.CodeDom.Compiler;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using TransApp.Utility;

namespace TransApp.Views.ViewComponents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditTopNavBar : ContentView
    {
        public event EventHandler CloseIconClicked;
        public event EventHandler DoneIconClicked;
        /// <summary>
        /// Backs DoneIconClickedCommand; default is null, and each change runs
        /// DoneIconClickedCommandUpdated, which attaches the command to the done image.
        /// </summary>
        public static readonly BindableProperty DoneIconClickedCommandProperty = BindableProperty.Create("Command",
                                                                                    typeof(TrackCommand),
                                                                                    typeof(EditTopNavBar),
                                                                                    propertyChanged: DoneIconClickedCommandUpdated);
        /// <summary>
        /// Backs CloseIconClickedCommand in the same way, with CloseIconClickedCommandUpdated
        /// attaching the command to the cancel image.
        /// </summary>
        public static readonly BindableProperty CloseIconClickedCommandProperty = BindableProperty.Create("Command",
                                                                                    typeof(TrackCommand),
                                                                                    typeof(EditTopNavBar),
                                                                                    propertyChanged: CloseIconClickedCommandUpdated);
        public EditTopNavBar()
        {
            // Loads the XAML layout and assigns the named elements imgCancel and imgDone, which
            // the property-changed callbacks read.
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every value change of CloseIconClickedCommandProperty and wires the new command
        /// to a single tap on the cancel image; the old value is ignored.
        /// </summary>
        private static void CloseIconClickedCommandUpdated(BindableObject bindable, object oldValue, object newValue)
        {
            var topNavBarView = bindable as EditTopNavBar;
            if (topNavBarView != null)
            {
                // A null or non-TrackCommand value adds nothing, and any recognizer added earlier
                // stays attached.
                var trackCommand = newValue as TrackCommand;
                if (trackCommand != null)
                {
                    // Each non-null assignment appends another recognizer, so setting two commands
                    // in turn leaves both attached.
                    topNavBarView.imgCancel.GestureRecognizers.Add(
                    new TapGestureRecognizer()
                    {
                        NumberOfTapsRequired = 1,
                        Command = trackCommand
                    });
                }
            }
        }
        /// <summary>
        /// Mirrors CloseIconClickedCommandUpdated for the done image: a new non-null TrackCommand
        /// is appended to imgDone as a single-tap recognizer.
        /// </summary>
        private static void DoneIconClickedCommandUpdated(BindableObject bindable, object oldValue, object newValue)
        {
            var topNavBarView = bindable as EditTopNavBar;
            if (topNavBarView != null)
            {
                var trackCommand = newValue as TrackCommand;
                if (trackCommand != null)
                {
                    topNavBarView.imgDone.GestureRecognizers.Add(
                    new TapGestureRecognizer()
                    {
                        NumberOfTapsRequired = 1,
                        Command = trackCommand
                    });
                }
            }
        }
        /// <summary>
        /// Setting this in code or by binding goes through SetValue, so the tap recognizer is
        /// attached through the property-changed callback.
        /// </summary>
        public TrackCommand DoneIconClickedCommand
        {
            get { return (TrackCommand)GetValue(DoneIconClickedCommandProperty); }
            set { SetValue(DoneIconClickedCommandProperty, value); }
        }
        /// <summary>
        /// Works the same way as DoneIconClickedCommand, but for the cancel image.
        /// </summary>
        public TrackCommand CloseIconClickedCommand
        {
            get { return (TrackCommand)GetValue(CloseIconClickedCommandProperty); }
            set { SetValue(CloseIconClickedCommandProperty, value); }
        }
    }
}
