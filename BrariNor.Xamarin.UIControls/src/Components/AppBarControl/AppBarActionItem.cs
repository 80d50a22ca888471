using LorleVo.Enums;
using LorleVo.Utils;
using System;
using Xamarin.Forms;
namespace LorleVo.Components.AppBarControl
{
    /// <summary>
    /// AppBar Component EventArgs
    /// </summary>
    public class AppBarComponentEventArgs : EventArgs
    {
        /// <summary>
        /// Action
        /// </summary>
        /// <value>The value.</value>
        public AppBarActionItem Value { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:LorleVo.Components.AppBarControl.AppBarComponentEventArgs"/> class.
        /// </summary>
        /// <param name="value">Value.</param>
        public AppBarComponentEventArgs(AppBarActionItem value)
        {
            // The item is stored as given; a null item is not rejected here.
            Value = value;
        }
    }
    /// <summary>
    /// AppBar action item.
    /// </summary>
    public class AppBarActionItem : BindableObject
    {
        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public string ID { get; set; }

        /// <summary>
        /// Gets or sets the icon source.
        /// </summary>
        /// <value>The icon source.</value>
        public ImageSource IconSource { get; set; }

        /// <summary>
        /// Plain properties, not bindable, so changing them after creation raises no change
        /// notification.
        /// </summary>
        public string IconText { get; set; }

        public string IconFontFamily { get; set; }

        /// <summary>
        /// The default colour comes from the ErrorColor theme entry through ToFormsColor, evaluated
        /// once when the type is first used, so later theme changes do not reach items that keep
        /// the default.
        /// </summary>
        public static readonly BindableProperty BadgeBackgroundColorProperty =
           BindableProperty.Create(nameof(BadgeBackgroundColor), typeof(Color), typeof(AppBarActionItem),
           ((ThemeColor)ThemeColor.ErrorColor).ToFormsColor(), defaultBindingMode: BindingMode.TwoWay, propertyChanged: null);

        public Color BadgeBackgroundColor
        {
            get { return (Color)GetValue(BadgeBackgroundColorProperty); }

            set { SetValue(BadgeBackgroundColorProperty, value); }
        }

        /// <summary>
        /// The misspelled name BageTextColor is part of the public binding surface; renaming it
        /// breaks existing bindings and XAML that use it.
        /// </summary>
        public static readonly BindableProperty BageTextColorProperty =
           BindableProperty.Create(nameof(BageTextColor), typeof(Color), typeof(AppBarActionItem),
           ((ThemeColor)ThemeColor.PrimaryColorBrightness).ToFormsColor(), defaultBindingMode: BindingMode.TwoWay, propertyChanged: null);

        public Color BageTextColor
        {
            get { return (Color)GetValue(BageTextColorProperty); }

            set { SetValue(BageTextColorProperty, value); }
        }

        /// <summary>
        /// Defaults to an empty string rather than null, so readers need no null check unless a
        /// caller assigns null.
        /// </summary>
        public static readonly BindableProperty BadgeTextProperty =
           BindableProperty.Create(nameof(BadgeText), typeof(string), typeof(AppBarActionItem), string.Empty, propertyChanged: null);

        public string BadgeText
        {
            get { return (string)GetValue(BadgeTextProperty); }

            set { SetValue(BadgeTextProperty, value); }
        }

        /// <summary>
        /// Badge stays hidden by default even when BadgeText is set; callers must turn this on
        /// explicitly.
        /// </summary>
        public static readonly BindableProperty IsBadgeShownProperty =
           BindableProperty.Create(nameof(IsBadgeShown), typeof(bool), typeof(AppBarActionItem), false, propertyChanged: null);

        public bool IsBadgeShown
        {
            get { return (bool)GetValue(IsBadgeShownProperty); }

            set { SetValue(IsBadgeShownProperty, value); }
        }

        public AppBarActionItem()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:LorleVo.Components.AppBarControl.AppBarActionItem"/> class.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="iconSource">Icon source.</param>
        public AppBarActionItem(string id, ImageSource iconSource)
        {
            // ID is not checked for null or uniqueness here.
            this.ID = id;
            IconSource = iconSource;

        }

    }
}
