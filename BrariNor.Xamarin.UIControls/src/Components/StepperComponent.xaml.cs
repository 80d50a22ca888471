/*
 * A numeric stepper control: tapping the plus or minus image moves Value by Increment within
 * Minimum and Maximum, and raises ValueChangedEvent only when a tap changes it. State lives in the
 * bindable properties, and OnPropertyChanged pushes their changes into the named XAML children
 * (QuantityLabel, MinusImage, PlusImage, OuterFrame). Value is clamped into range when the
 * quantity field loses focus. It is also clamped when the Renderer property changes, but only if
 * Minimum is below Maximum. IsReadOnly blocks taps and field edits and greys out both buttons.
 */
using LorleVo.Utils;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace LorleVo.Components
{
    public partial class StepperComponent : BaseBYContentView
    {
        #region Properties
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(propertyName: "BorderColor", returnType: typeof(Color), declaringType: typeof(StepperComponent), defaultValue: Color.LightGray, defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(propertyName: "BackgroundColor", returnType: typeof(Color), declaringType: typeof(StepperComponent), defaultValue: Color.White, defaultBindingMode: BindingMode.OneWay);



        /// <summary>
        /// The step used by each tap. With the defaults (0 to 100, step 1), a hundred plus taps
        /// take Value from 0 to Maximum.
        /// </summary>
        public static readonly BindableProperty IncrementProperty = BindableProperty.Create(propertyName: "Increment", returnType: typeof(double), declaringType: typeof(StepperComponent), defaultValue: 1.0, defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(propertyName: "Minimum", returnType: typeof(double), declaringType: typeof(StepperComponent), defaultValue: 0.0, defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(propertyName: "Maximum", returnType: typeof(double), declaringType: typeof(StepperComponent), defaultValue: 100.0, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Setting this property does not coerce it into range. Only AdjustValue clamps it, so a
        /// value outside the range that is set by binding stays as it is until focus loss or the
        /// Renderer check.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(propertyName: "Value", returnType: typeof(double), declaringType: typeof(StepperComponent), defaultValue: 0.0, defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty IsReadOnlyProperty = BindableProperty.Create(propertyName: "IsReadOnly", returnType: typeof(bool), declaringType: typeof(StepperComponent), defaultValue: false, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// When true, SetFrameColor makes the outer frame's background and border transparent.
        /// </summary>
        public static readonly BindableProperty IsMaxQtyVisibleProperty = BindableProperty.Create(propertyName: "IsMaxQtyVisible", returnType: typeof(bool), declaringType: typeof(StepperComponent), defaultValue: false, defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(propertyName: "HorizontalOptions", returnType: typeof(LayoutOptions), declaringType: typeof(StepperComponent), defaultValue: LayoutOptions.FillAndExpand, defaultBindingMode: BindingMode.OneWay);


        public Color BorderColor
        {
            get
            {
                return (Color)GetValue(BorderColorProperty);
            }
            set
            {
                SetValue(BorderColorProperty, value);
            }
        }

        public Color BackgroundColor
        {
            get
            {
                return (Color)GetValue(BackgroundColorProperty);
            }
            set
            {
                SetValue(BackgroundColorProperty, value);
            }
        }

        public double Increment
        {
            get
            {
                return (double)GetValue(IncrementProperty);
            }
            set
            {
                SetValue(IncrementProperty, value);
            }
        }

        public double Minimum
        {
            get
            {
                return (double)GetValue(MinimumProperty);
            }
            set
            {
                SetValue(MinimumProperty, value);
            }
        }

        public double Maximum
        {
            get
            {
                return (double)GetValue(MaximumProperty);
            }
            set
            {
                SetValue(MaximumProperty, value);
            }
        }

        public double Value
        {
            get
            {
                return (double)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return (bool)GetValue(IsReadOnlyProperty);
            }
            set
            {
                SetValue(IsReadOnlyProperty, value);
            }
        }

        public bool IsMaxQtyVisible
        {
            get
            {
                return (bool)GetValue(IsMaxQtyVisibleProperty);
            }
            set
            {
                SetValue(IsMaxQtyVisibleProperty, value);
            }
        }

        public LayoutOptions HorizontalOptions
        {
            get
            {
                return (LayoutOptions)GetValue(HorizontalOptionsProperty);
            }
            set
            {
                SetValue(HorizontalOptionsProperty, value);
            }
        }
        #endregion


        public StepperComponent()
        {
            InitializeComponent();
            // The named image elements exist only after InitializeComponent, so their icons are
            // assigned here, after that call.
            MinusImage.Source = ImageConstants.MinusIcon;
            PlusImage.Source = ImageConstants.PlusIcon;
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // The range check and clamp run when Renderer changes, not in the constructor. Equal
            // bounds also show the alert: with Minimum 5 and Maximum 5, the test 5 < 5 fails.
            if (propertyName == "Renderer")
            {
                if (Minimum < Maximum)
                {
                    AdjustValue();
                }
                else
                {
                    // The alert is not awaited, and the call needs Application.Current.MainPage to
                    // be set.
                    Application.Current.MainPage.DisplayAlert("Error", "Minimum cannot be greater than Maximum", "Ok");
                }
            }
            else if (propertyName == "IsReadOnly")
            {
                // Read-only mode locks the text field here. The tap handlers check IsReadOnly
                // themselves, and the disabled colour only shows that the buttons are inactive.
                QuantityLabel.IsReadOnly = IsReadOnly;
                MinusImage.ImageColor = IsReadOnly ? Enums.ThemeColor.DisabledColor.ToFormsColor() : Enums.ThemeColor.PrimaryColor.ToFormsColor();
                PlusImage.ImageColor = IsReadOnly ? Enums.ThemeColor.DisabledColor.ToFormsColor() : Enums.ThemeColor.PrimaryColor.ToFormsColor();
            }
            else if (propertyName == "IsMaxQtyVisible" || propertyName == "BorderColor" || propertyName == "BackgroundColor")
            {
                SetFrameColor();
            }
        }

        private void SetFrameColor()
        {
            // Only the true case touches OuterFrame. When IsMaxQtyVisible is false, this method
            // leaves the frame's colours unchanged.
            if (IsMaxQtyVisible)
            {
                OuterFrame.BackgroundColor = Color.Transparent;
                OuterFrame.BorderColor = Color.Transparent;
            }
        }



        private void IncreaseQuantityTapped(object sender, EventArgs e)
        {
            if (IsReadOnly) return;
            // The fade feedback plays even when the step below is refused.
            ControlTouchEffect(PlusImage);
            // A step happens only if the whole increment fits. For example, with Value 98,
            // Increment 5 and Maximum 100, the sum 103 exceeds 100, so nothing changes and no
            // event fires. Value does not snap to 100.
            if (Value + Increment <= Maximum)
            {
                Value += Increment;
                // The event is raised after Value is updated and carries the new value. Clamping
                // in AdjustValue and direct sets of Value do not raise it.
                ValueChangedEvent?.Invoke(this, new StepperEventArgs(Value));
            }
        }

        private void DecreaseQuantityTapped(object sender, EventArgs e)
        {
            if (IsReadOnly) return;
            ControlTouchEffect(MinusImage);
            // This mirrors the plus check. With Value 2, Increment 5 and Minimum 0, the result -3
            // is below 0, so the tap is ignored.
            if (Value - Increment >= Minimum)
            {
                Value -= Increment;
                ValueChangedEvent?.Invoke(this, new StepperEventArgs(Value));
            }
        }

        private void QuantityLabel_OnUnfocussed(object sender, FocusEventArgs e)
        {
            // A value typed into the field is pulled back into range here, without raising
            // ValueChangedEvent.
            AdjustValue();
        }

        /// <summary>
        /// Clamps Value to the closed range from Minimum to Maximum. For example, with bounds 0 and
        /// 100, a Value of 150 becomes 100 and -4 becomes 0. This method does not check that
        /// Minimum is below Maximum.
        /// </summary>
        private void AdjustValue()
        {
            if (Value > Maximum)
            {
                Value = Maximum;
            }
            else if (Value < Minimum)
            {
                Value = Minimum;
            }
        }

        /// <summary>
        /// As async void, the method returns to the tap handler at the first await. The view drops
        /// to 0.7 opacity and then animates back to fully opaque over 250 ms.
        /// </summary>
        private async void ControlTouchEffect(View view)
        {
            view.Opacity = 0.7;
            await view.FadeTo(1, 250);
        }

        /// <summary>
        /// Subscribers receive the new value after each successful plus or minus tap.
        /// </summary>
        public event EventHandler<StepperEventArgs> ValueChangedEvent;
    }
}
