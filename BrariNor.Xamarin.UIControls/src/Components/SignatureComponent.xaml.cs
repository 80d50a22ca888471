/*
 * Wraps a signature pad in a reusable Xamarin.Forms view whose appearance and captured result are
 * exposed as bindable properties. When SignatureChanged runs, the drawing is exported as a PNG
 * stream and read into bytes. Those bytes are stored as a Base64 string in Signature and then
 * passed to both the StrokeCompleted command and the StrokeCompletedEvent. Tapping the clear image
 * wipes the pad and sets Signature to null. The constructor loads the XAML before SetClearImage,
 * because that method uses the ClearImage element the markup creates.
 */
using System;
using System.IO;
using System.Windows.Input;
using LorleVo.Components.SignatureControl;
using LorleVo.Enums;
using LorleVo.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorleVo.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignatureComponent : BaseBYContentView
    {
        /// <summary>
        /// Points at an embedded SVG resource, with the assembly's full name URI-escaped into the
        /// query string so the loader can find the assembly.
        /// </summary>
        private string _iosClearImageSource = "resource://LorleVo.Images.ioscancel.svg?assembly="
                                             + Uri.EscapeUriString(typeof(SignatureComponent).Assembly.FullName);
        
        private string _androidClearImageSource = "resource://LorleVo.Images.androidcancel.svg?assembly="
                                               + Uri.EscapeUriString(typeof(SignatureComponent).Assembly.FullName);

        public Action ValidateForm { get; set; }

        /// <summary>
        /// Two-way, so the Base64 value written in SignatureChanged flows back to a bound source;
        /// it starts as null.
        /// </summary>
        public static readonly BindableProperty SignatureProperty = BindableProperty.Create("Signature", typeof(string), typeof(SignatureComponent), null, BindingMode.TwoWay);
        /// <summary>
        /// Default colors come from theme values converted with ToFormsColor when the properties
        /// are created.
        /// </summary>
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create("BackgroundColor", typeof(Color), typeof(SignatureComponent), ThemeColor.CardColor.ToFormsColor(), BindingMode.TwoWay);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(Color), typeof(SignatureComponent), Color.LightGray, BindingMode.TwoWay);
        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create("StrokeColor", typeof(Color), typeof(SignatureComponent), ThemeColor.PrimaryColorDark.ToFormsColor(), BindingMode.TwoWay);
        public static readonly BindableProperty SignatureLineColorProperty = BindableProperty.Create("SignatureLineColor", typeof(Color), typeof(SignatureComponent), ThemeColor.HintColor.ToFormsColor(), BindingMode.TwoWay);
        public static readonly BindableProperty CaptionTextProperty = BindableProperty.Create("CaptionText", typeof(string), typeof(SignatureComponent), null, BindingMode.TwoWay);
        public static readonly BindableProperty PromptTextProperty = BindableProperty.Create("PromptText", typeof(string), typeof(SignatureComponent), null, BindingMode.TwoWay);
        public static readonly BindableProperty StrokeWidthProperty = BindableProperty.Create("StrokeWidth", typeof(double), typeof(SignatureComponent), 2.00, BindingMode.TwoWay);
        /// <summary>
        /// Bound command that receives the raw PNG byte array, not the Base64 string.
        /// </summary>
        public static readonly BindableProperty StrokeCompletedProperty = BindableProperty.Create("StrokeCompleted", typeof(ICommand), typeof(SignatureComponent), null, BindingMode.TwoWay);

        /// <summary>
        /// InitializeComponent must come first, because SetClearImage dereferences ClearImage,
        /// which the XAML creates.
        /// </summary>
        public SignatureComponent()
        {
            InitializeComponent();
            SetClearImage();
        }

        /// <summary>
        /// Android shows its own icon at the default opacity; every other platform shows the iOS
        /// icon dimmed to 0.4.
        /// </summary>
        private void SetClearImage()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                ClearImage.Source = _androidClearImageSource;
            }
            else
            {
                ClearImage.Opacity = 0.4;
                ClearImage.Source = _iosClearImageSource;
            }

        }

        /// <summary>
        /// If the pad returns no stream, nothing happens and Signature keeps its previous value.
        /// </summary>
        private async void SignatureChanged(object sender, EventArgs e)
        {
            var imgStream = await signaturePad.GetImageStreamAsync(SignaturePad.Forms.SignatureImageFormat.Png, true, true);
            if (imgStream != null)
            {
                using (var streamReader = new BinaryReader(imgStream))
                {
                    // Rewinds the stream so ReadBytes reads the whole image from the beginning.
                    streamReader.BaseStream.Position = 0;
                    var data = streamReader.ReadBytes((int)imgStream.Length);
                    // For example, a 3-byte image becomes a 4-character Base64 string.
                    this.Signature = data != null ? Convert.ToBase64String(data) : null;

                    // Signature is assigned before the command and the event fire, so their
                    // handlers already see the new value, and both receive the same byte array.
                    this.StrokeCompleted?.Execute(data);

                    StrokeCompletedEvent?.Invoke(this, new CustomSignatureEventArgs(data));

                }
            }
        }

        /// <summary>
        /// Raised after every successful export, once the StrokeCompleted command has run.
        /// </summary>
        public event EventHandler<CustomSignatureEventArgs> StrokeCompletedEvent;

        /// <summary>
        /// Only the pad and Signature are reset; neither the command nor the event fires here.
        /// </summary>
        private void ClearSignature_Tapped(object sender, EventArgs e)
        {
            signaturePad.Clear();
            this.Signature = null;
        }
        /// <summary>
        /// Thin wrappers over the bindable properties above, so assigning a property from code also
        /// updates any bindings.
        /// </summary>
        public string Signature
        {
            get => (string)GetValue(SignatureProperty);
            set => SetValue(SignatureProperty, value);
        }

        public Color BackgroundColor
        {
            get => (Color)GetValue(BackgroundColorProperty);
            set => SetValue(BackgroundColorProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public Color StrokeColor
        {
            get => (Color)GetValue(StrokeColorProperty);
            set => SetValue(StrokeColorProperty, value);
        }

        public Color SignatureLineColor
        {
            get => (Color)GetValue(SignatureLineColorProperty);
            set => SetValue(SignatureLineColorProperty, value);
        }

        public string CaptionText
        {
            get => (string)GetValue(CaptionTextProperty);
            set => SetValue(CaptionTextProperty, value);
        }

        public string PromptText
        {
            get => (string)GetValue(PromptTextProperty);
            set => SetValue(PromptTextProperty, value);
        }

        public double StrokeWidth
        {
            get => (double)GetValue(StrokeWidthProperty);
            set => SetValue(StrokeWidthProperty, value);
        }

        public ICommand StrokeCompleted
        {
            get => (ICommand)GetValue(StrokeCompletedProperty);
            set => SetValue(StrokeCompletedProperty, value);
        }
    }
}
