/*
 * Shows a bottom sheet that slides up into place whenever it becomes visible. The constructor
 * computes positionY as 70% of the screen height in device-independent units. That value sets the
 * sheet's starting offset for the slide-in and caps the frame's height. Changes to IsVisible drive
 * the animation, and the tap handler closes the sheet by clearing IsVisible.
 */
using System;
using System.Runtime.CompilerServices;
using LorleVo.DependencyInjection;
using LorleVo.Services;
using LorleVo.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorleVo.Components.BottomSheetControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomSheetComponent : Grid, BaseComponents.IBaseView
    {
        /// <summary>
        /// The bindable Content property
        /// </summary>
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(
          propertyName: "Content",
          returnType: typeof(View),
          declaringType: typeof(BottomSheetComponent),
          defaultValue: default(View),
          defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The bindable Color property
        /// </summary>
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(
               propertyName: "Color",
               returnType: typeof(Color),
               declaringType: typeof(BottomSheetComponent),
               defaultValue: Color.FromHex(BaseControl.BaseTheme[Enums.ThemeColor.CardColor]),
               defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Set once in InitSheetPosition; used both as the slide-in start offset and as the maximum
        /// frame height.
        /// </summary>
        double positionY;
        public object Context { get; set; }

        /// <summary>
        /// This property represents the Content
        /// </summary>
        public View Content
        {
            get { return (View)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public BottomSheetComponent()
        {
            InitializeComponent();
            InitSheetPosition();
            // Subscribed after InitSheetPosition, so the height cap is already known when the
            // first size change arrives.
            frameView.SizeChanged += BottomSheetContent_SizeChanged;
        }

        void BottomSheetContent_SizeChanged(object sender, EventArgs e)
        {
            // Pins HeightRequest to positionY when the frame grows taller, so the sheet never
            // covers more than 70% of the screen.
            if((sender as CustomRenderer.CustomFrame).Height > this.positionY)
            {
                this.frameView.HeightRequest = this.positionY;
            }
        }

        void InitSheetPosition()
        {
            var size = IocHelper.Resolve<IDeviceDisplay>();
            // Pixels divided by density give device-independent units: 2400 / 3 = 800, so
            // positionY becomes 560.
            var height = size.MainDisplayInfo.Height / size.MainDisplayInfo.Density;
            this.positionY = height * 70 / 100;
        }

        protected override void OnPropertyChanged([CallerMemberName] String propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Only IsVisible changes reach HandleAnimation. Hiding also calls it, but it does
            // nothing then.
            if (propertyName == "IsVisible")
            {
                this.HandleAnimation();
            }
        }

        async void HandleAnimation()
        {
            if (this.IsVisible)
            {
                // Moves the frame down by positionY first, so the translation to 0 slides it up
                // from below. TranslationX is left unchanged.
                this.frameView.TranslationY = this.positionY;
                await this.frameView.TranslateTo(this.frameView.TranslationX, 0);
            }
        }

        void CloseSheetTapped(Object sender,EventArgs e)
        {
            // Triggers OnPropertyChanged, which hides the sheet with no closing animation.
            IsVisible = false;
        }
    }
}
