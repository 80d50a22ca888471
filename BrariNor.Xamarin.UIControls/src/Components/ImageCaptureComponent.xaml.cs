using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using LorleVo.BaseControls;
using LorleVo.DependencyInjection;
using LorleVo.Enums;
using LorleVo.Models;
using LorleVo.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LorleVo.Components.ImageCaptureControl;
using LorleVo.Utils;

namespace LorleVo.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageCaptureComponent : BaseBYContentView
    {
        /// <summary>
        /// Default 200 each. The XAML binds these to the frame's WidthRequest and HeightRequest, so
        /// they set the requested size of the preview box.
        /// </summary>
        public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(double), typeof(ImageCaptureComponent), 200d, BindingMode.TwoWay);
        public static readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(double), typeof(ImageCaptureComponent), 200d, BindingMode.TwoWay);
        public static readonly BindableProperty ImageDataProperty = BindableProperty.Create(nameof(ImageData), typeof(ImageData), typeof(ImageCaptureComponent), null, BindingMode.TwoWay);
        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(ImageCaptureComponent), Aspect.AspectFit, BindingMode.TwoWay);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ImageCaptureComponent), ThemeColor.PrimaryColor.ToFormsColor(), BindingMode.TwoWay);
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(ImageCaptureComponent), Color.Transparent, BindingMode.TwoWay);
        public static readonly BindableProperty PlaceholderIconProperty = BindableProperty.Create(nameof(PlaceholderIcon), typeof(string), typeof(ImageCaptureComponent), null, BindingMode.TwoWay);
        public static readonly BindableProperty AutoCaptureProperty = BindableProperty.Create(nameof(AutoCapture), typeof(bool), typeof(ImageCaptureComponent), false, BindingMode.TwoWay);

        /// <summary>
        /// Embedded image in this assembly. The assembly full name is escaped because it contains
        /// spaces and commas.
        /// </summary>
        private readonly string DefaultPlaceholderIcon = $"resource://LorleVo.Images.placeholder.png?assembly={Uri.EscapeUriString(typeof(ImageCaptureComponent).Assembly.FullName)}";

        /// <summary>
        /// Initializes a new instance of <see cref="ImageCaptureComponent"/>
        /// </summary>
        public ImageCaptureComponent()
        {
            InitializeComponent();
            // The default null ImageData raises no property change, so the placeholder has to be
            // set here.
            image.Source = DefaultPlaceholderIcon;
        }

        private async void Image_Clicked(object sender, EventArgs e)
        {
            // DisplayAlert returns true only for the "Camera" button, so "Gallery" or any other
            // dismissal of the prompt opens the gallery.
            await CaptureImage(await Application.Current.MainPage.DisplayAlert("", "Select image source", "Camera", "Gallery")).ConfigureAwait(false);
        }

        private async Task CaptureImage(bool isCamera)
        {
            // Resolved on every capture rather than kept in a field.
            var imageCapture = IocHelper.Resolve<IImageCapture>();

            ImageData data;
            if (isCamera)
            {
                data = await imageCapture.TakePhotoAsync();
            }
            else
            {
                data = await imageCapture.PickPhotoAsync();
            }

            // A null result leaves the current picture in place and raises no event.
            if (data != null)
            {
                // ImageData is set before ImageCaptured is raised, so handlers already see the new
                // picture. The setter also refreshes the preview through OnPropertyChanged.
                ImageData = data;
                ImageCaptured?.Invoke(this, new ImageCapturedEventArgs(data));
            }
        }

        private void ClearIcon_Tapped(object sender, EventArgs e)
        {
            ImageData = null;
            // ImageDeleted carries null event args.
            ImageDeleted?.Invoke(this, null);
        }

        /// <summary>
        /// Method called on NotifyPropertyChanged
        /// </summary>
        /// <param name="propertyName">string: the name of the property that changed</param>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName.Equals(nameof(AutomationId)))
            {
                SetAutomationIDs();
            }

            else if (propertyName.Equals(nameof(ImageData)))
            {
                // A picture shows its file path and the clear button. Null shows the default
                // placeholder and hides the button.
                image.Source = ImageData != null ? ImageData.FilePath : DefaultPlaceholderIcon;
                ClearImage.IsVisible = ImageData != null;
                // Any change to ImageData, including clearing it, makes the control visible again.
                IsVisible = true;
            }
            else if (propertyName.Equals(nameof(PlaceholderIcon)))
            {
                // A new placeholder is only shown while no picture is set, so it never replaces a
                // captured image.
                if (ImageData == null)
                {
                    image.Source = PlaceholderIcon != null ? PlaceholderIcon : DefaultPlaceholderIcon;
                }
            }
            else if (propertyName.Equals(nameof(AutoCapture)))
            {
                // Opens the source prompt when AutoCapture becomes true. Setting the same value
                // again raises no property change, so it fires once per false-to-true change.
                if (AutoCapture)
                    Image_Clicked(this, null);
            }
        }

        /// <summary>
        /// Sets the Automation IDs on the underlying views
        /// </summary>
        private void SetAutomationIDs()
        {
            // IDs are assigned once. Once previewImage has an ID, later AutomationId changes are
            // not passed on.
            if (!string.IsNullOrEmpty(AutomationId) && previewImage.AutomationId == null)
            {
                var iD = "imgc";
                previewImage.AutomationId = AutomationId.ToAutomationID(iD, "preview_frame");
                image.SetAutomationId(iD, AutomationId);
            }
        }

        /// <summary>
        /// Gets or sets the width of the component.
        /// </summary>
        public double Width
        {
            get => (double)GetValue(WidthProperty);
            set
            {
                SetValue(WidthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the height of the component.
        /// </summary>
        public double Height
        {
            get => (double)GetValue(HeightProperty);
            set
            {
                SetValue(HeightProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the image of the component.
        /// </summary>
        public ImageData ImageData
        {
            get => (ImageData)GetValue(ImageDataProperty);
            set
            {
                SetValue(ImageDataProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the aspect of the icon
        /// </summary>
        public Aspect Aspect
        {
            get => (Aspect)GetValue(AspectProperty);
            set
            {
                SetValue(AspectProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the color of the box's border.
        /// </summary>
        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set
            {
                SetValue(BorderColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the color of the box's background.
        /// </summary>
        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set
            {
                SetValue(ColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the image of the component when no image is selected.
        /// </summary>
        public string PlaceholderIcon
        {
            get => (string)GetValue(PlaceholderIconProperty);
            set
            {
                SetValue(PlaceholderIconProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets if the image should be automatically captured when the control loads.
        /// </summary>
        public bool AutoCapture
        {
            get => (bool)GetValue(AutoCaptureProperty);
            set
            {
                SetValue(AutoCaptureProperty, value);
            }
        }

        /// <summary>
        /// Event raised when the image of the component has been picked.
        /// </summary>
        public event EventHandler<ImageCapturedEventArgs> ImageCaptured;

        /// <summary>
        /// Event raised when the image of the component has been deleted.
        /// </summary>
        public event EventHandler ImageDeleted;
    }
}
