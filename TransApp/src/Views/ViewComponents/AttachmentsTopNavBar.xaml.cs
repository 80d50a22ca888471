using Xamarin.Forms;
using TransApp.Utility;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.ViewComponents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttachmentsTopNavBar : ContentView
    {
        /// <summary>
        /// Both properties default to null, so the icons do nothing when tapped until a command is
        /// set.
        /// </summary>
        public static readonly BindableProperty CloseIconClickedCommandProperty = BindableProperty.Create("Command", typeof(TrackCommand), typeof(NavigationBar), null, BindingMode.OneWay, propertyChanged: CloseIconClickedCommandUpdated);
        /// <summary>
        /// Setting this command does not show the delete icon; its visibility comes from
        /// ShowDeleteAttachmentIcon on the binding context.
        /// </summary>
        public static readonly BindableProperty DeleteIconClickedCommandProperty = BindableProperty.Create("Command", typeof(TrackCommand), typeof(NavigationBar), null, BindingMode.OneWay, propertyChanged: DeleteIconClickedCommandUpdated);
        
        /// <summary>
        /// Get and Set the delete icon tap command
        /// </summary>
        public TrackCommand DeleteIconClickedCommand
        {
            get { return (TrackCommand)GetValue(DeleteIconClickedCommandProperty); }
            set { SetValue(DeleteIconClickedCommandProperty, value); }
        }

        /// <summary>
        /// Get and Set the close icon tap command
        /// </summary>
        public TrackCommand CloseIconClickedCommand
        {
            get { return (TrackCommand)GetValue(CloseIconClickedCommandProperty); }
            set { SetValue(CloseIconClickedCommandProperty, value); }
        }

        /// <summary>
        /// Attaches the new command as a tap gesture to the close icon
        /// </summary>
        /// <param name="bindable">bindable</param>
        /// <param name="oldValue">old value from the control</param>
        /// <param name="newValue">new value from the control</param>
        private static void CloseIconClickedCommandUpdated(BindableObject bindable, object oldValue, object newValue)
        {
            // Other bindable types are ignored, since the icon fields exist only on this control.
            var control = bindable as AttachmentsTopNavBar;
            if (control != null)
            {
                // A null command adds no tap recognizer, and any recognizer already on the icon is
                // kept, so the icon still runs the earlier command.
                var newRatingGestureCommand = newValue as TrackCommand;
                if (newRatingGestureCommand != null)
                {
                    control.imgCancel.GestureRecognizers.Add(new TapGestureRecognizer()
                    {
                        NumberOfTapsRequired = 1,
                        Command = newRatingGestureCommand
                    });
                }
            }
        }

        /// <summary>
        /// Attaches the new command as a tap gesture to the delete icon
        /// </summary>
        /// <param name="bindable">bindable</param>
        /// <param name="oldValue">old value from the control</param>
        /// <param name="newValue">new value from the control</param>
        private static void DeleteIconClickedCommandUpdated(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as AttachmentsTopNavBar;
            if (control != null)
            {
                // A null command adds no tap recognizer, and any recognizer already on the icon is
                // kept.
                var newRatingGestureCommand = newValue as TrackCommand;
                if (newRatingGestureCommand != null)
                {
                    control.imgDelete.GestureRecognizers.Add(new TapGestureRecognizer()
                    {
                        NumberOfTapsRequired = 1,
                        Command = newRatingGestureCommand
                    });
                }
            }
        }

        public AttachmentsTopNavBar()
        {
            InitializeComponent();
        }
    }
}
