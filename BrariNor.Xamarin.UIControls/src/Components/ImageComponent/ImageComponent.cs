/*
 * Wraps a BYSvgCachedImage in a borderless, transparent, clipped Frame, so CornerRadius rounds the
 * image's corners. Each bindable property forwards its new value to the frame or the image from
 * its change callback. A tap on the outer view raises Tapped and then runs TappedCommand.
 */
using System;
using System.Windows.Input;
using LorleVo.BaseControls;
using LorleVo.Utils;
using Xamarin.Forms;

namespace LorleVo.Components.ImageComponent
{
    /// <summary>
    /// A tappable image of Width x Height, tinted with Color and clipped to CornerRadius; Padding
    /// widens the tap area around it.
    /// </summary>
    public class ImageComponent : ContentView
    {
        /// <summary>
        /// Forwarded as is; a null source leaves the image empty.
        /// </summary>
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(ImageComponent), null,
                propertyChanged: (bindable, oldValue, newValue) => ((ImageComponent)bindable).image.Source = (ImageSource)newValue);

        /// <summary>
        /// The default is never forwarded because callbacks run only on a change, so the image
        /// starts untinted.
        /// </summary>
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(ImageComponent), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((ImageComponent)bindable).image.ImageColor = (Color)newValue);

        /// <summary>
        /// Applied to the clipping frame, not the image. The image's corners are cut only because
        /// the frame clips its content.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(ImageComponent), 0f,
                propertyChanged: (bindable, oldValue, newValue) => ((ImageComponent)bindable).frame.CornerRadius = (float)newValue);

        public static readonly BindableProperty ImageFitProperty =
            BindableProperty.Create(nameof(ImageFit), typeof(Aspect), typeof(ImageComponent), Aspect.AspectFit,
                propertyChanged: (bindable, oldValue, newValue) => ((ImageComponent)bindable).image.Aspect = (Aspect)newValue);

        /// <summary>
        /// The image's own size; VisualElement.HeightProperty is read-only.
        /// </summary>
        public static new readonly BindableProperty HeightProperty =
            BindableProperty.Create(nameof(Height), typeof(double), typeof(ImageComponent), -1d,
                propertyChanged: (bindable, oldValue, newValue) => ((ImageComponent)bindable).image.HeightRequest = (double)newValue);

        /// <summary>
        /// Like HeightProperty, for width. The -1 default is the same value as the image's unset
        /// WidthRequest, so until a width is set the image sizes itself.
        /// </summary>
        public static new readonly BindableProperty WidthProperty =
            BindableProperty.Create(nameof(Width), typeof(double), typeof(ImageComponent), -1d,
                propertyChanged: (bindable, oldValue, newValue) => ((ImageComponent)bindable).image.WidthRequest = (double)newValue);

        /// <summary>
        /// Executed with a null parameter, after the Tapped event.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(ImageComponent), null);

        private readonly Frame frame;
        private readonly BYSvgCachedImage image;

        public ImageComponent()
        {
            // AspectFit matches the ImageFit default, which is never forwarded by its callback.
            image = new BYSvgCachedImage { Aspect = Aspect.AspectFit };
            // Zero padding keeps the frame tight around the image, so the clipped corners fall on
            // the image itself. The transparent background and absent shadow leave no visible
            // frame.
            frame = new Frame
            {
                Padding = 0,
                HasShadow = false,
                IsClippedToBounds = true,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Content = image
            };
            Content = frame;

            // Attached to this ContentView rather than to the frame, so the Padding area outside
            // the frame also takes taps.
            var tap = new TapGestureRecognizer();
            tap.Tapped += OnTapped;
            GestureRecognizers.Add(tap);
        }

        /// <summary>
        /// Raised with this component as the sender and EventArgs.Empty, not with the gesture's own
        /// arguments.
        /// </summary>
        public event EventHandler Tapped;

        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public float CornerRadius
        {
            get => (float)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public Aspect ImageFit
        {
            get => (Aspect)GetValue(ImageFitProperty);
            set => SetValue(ImageFitProperty, value);
        }

        public ICommand TappedCommand
        {
            get => (ICommand)GetValue(TappedCommandProperty);
            set => SetValue(TappedCommandProperty, value);
        }

        /// <summary>
        /// Names this view and its image after the owner's id, e.g. ("imgc", "photo") gives
        /// "imgc_photo_image".
        /// </summary>
        public void SetAutomationId(string id, string automationId)
        {
            AutomationId = automationId.ToAutomationID(id, "view");
            image.AutomationId = automationId.ToAutomationID(id, "image");
        }

        /// <summary>
        /// Both the event and the command fire for the same tap. There is no read-only or enabled
        /// check here beyond CanExecute(null).
        /// </summary>
        private void OnTapped(object sender, EventArgs e)
        {
            Tapped?.Invoke(this, EventArgs.Empty);
            if (TappedCommand?.CanExecute(null) == true)
            {
                TappedCommand.Execute(null);
            }
        }
    }
}
