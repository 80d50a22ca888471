/*
 * Driver info view whose XAML layout loads at construction; a parent page binds its visibility
 * flag and arrow-click command.
 */
using System.Windows.Input;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.ViewComponents.CarrierViewComponents {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DriverInfoView : ContentView {
        /// <summary>
        /// No default value is given, so the command stays null until a parent sets or binds it.
        /// </summary>
        public static readonly BindableProperty DriverInfoArrowClickedCommandProperty =
            BindableProperty.Create(nameof(DriverInfoArrowClickedCommand), typeof(ICommand), typeof(DriverInfoView));
        /// <summary>
        /// Defaults to true, so the driver info shows unless a binding turns it off.
        /// </summary>
        public static readonly BindableProperty IsDriverInfoVisibleProperty =
            BindableProperty.Create(nameof(IsDriverInfoVisible), typeof(bool), typeof(DriverInfoView), true);

        private DriverInfoView @this;
        private CachedImage imgProfilePic;

        public DriverInfoView() {
            InitializeComponent();
        }

        /// <summary>
        /// The wrapper only forwards to SetValue and GetValue; bindings set the value directly, so
        /// extra logic put here would be skipped.
        /// </summary>
        public bool IsDriverInfoVisible {
            set { SetValue(IsDriverInfoVisibleProperty, value); }
            get { return (bool)GetValue(IsDriverInfoVisibleProperty); }
        }

        public ICommand DriverInfoArrowClickedCommand {
            set { SetValue(DriverInfoArrowClickedCommandProperty, value); }
            get { return (ICommand)GetValue(DriverInfoArrowClickedCommandProperty); }
        }
    }
}
