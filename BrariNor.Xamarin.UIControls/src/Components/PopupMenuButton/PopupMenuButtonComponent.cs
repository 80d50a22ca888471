/*
 * A 24 by 24 icon that, when tapped, lists the menus in an action sheet and passes the chosen
 * MenuItem to MenuSelectedCommand. OnTapped is the cross-platform path. FireMenuSelectedEvent is
 * public, so a platform renderer can route its own native menu choice through the same CanExecute
 * check. The icon is built once in the constructor and makes up the view's whole content, which is
 * why OverFlowMenuColor's callback can recolour it directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using LorleVo.BaseControls;
using Xamarin.Forms;

namespace LorleVo.Components.PopupMenuButton
{
    /// <summary>
    /// The overflow ("more") button: a tap lists the Menus and the chosen one goes to
    /// MenuSelectedCommand.
    /// </summary>
    public class PopupMenuButtonComponent : ContentView
    {
        public static readonly BindableProperty MenusProperty =
            BindableProperty.Create(nameof(Menus), typeof(IEnumerable<MenuItem>), typeof(PopupMenuButtonComponent), null);

        public static readonly BindableProperty MenuSelectedCommandProperty =
            BindableProperty.Create(nameof(MenuSelectedCommand), typeof(ICommand), typeof(PopupMenuButtonComponent), null);

        public static readonly BindableProperty OverFlowMenuColorProperty =
            BindableProperty.Create(nameof(OverFlowMenuColor), typeof(Color), typeof(PopupMenuButtonComponent), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((PopupMenuButtonComponent)bindable).icon.ImageColor = (Color)newValue);

        /// <summary>
        /// Whether the platform popup shows the menus expanded rather than grouped.
        /// </summary>
        public static readonly BindableProperty IsPopupExapndedProperty =
            BindableProperty.Create(nameof(IsPopupExapnded), typeof(bool), typeof(PopupMenuButtonComponent), false);

        private readonly BYSvgCachedImage icon;

        public PopupMenuButtonComponent()
        {
            icon = new BYSvgCachedImage { Source = ImageConstants.IconMoreVertical, HeightRequest = 24, WidthRequest = 24 };
            Content = icon;
            var tap = new TapGestureRecognizer();
            tap.Tapped += OnTapped;
            GestureRecognizers.Add(tap);
        }

        public IEnumerable<MenuItem> Menus
        {
            get => (IEnumerable<MenuItem>)GetValue(MenusProperty);
            set => SetValue(MenusProperty, value);
        }

        public ICommand MenuSelectedCommand
        {
            get => (ICommand)GetValue(MenuSelectedCommandProperty);
            set => SetValue(MenuSelectedCommandProperty, value);
        }

        public Color OverFlowMenuColor
        {
            get => (Color)GetValue(OverFlowMenuColorProperty);
            set => SetValue(OverFlowMenuColorProperty, value);
        }

        public bool IsPopupExapnded
        {
            get => (bool)GetValue(IsPopupExapndedProperty);
            set => SetValue(IsPopupExapndedProperty, value);
        }

        /// <summary>
        /// Hands the chosen menu to MenuSelectedCommand.
        /// </summary>
        public void FireMenuSelectedEvent(MenuItem menu)
        {
            // If the command is null or CanExecute returns false, the selection is dropped
            // silently.
            if (MenuSelectedCommand?.CanExecute(menu) == true)
            {
                MenuSelectedCommand.Execute(menu);
            }
        }

        private async void OnTapped(object sender, EventArgs e)
        {
            // ReadOnly entries are left out of the sheet entirely. ToList reads Menus once, so the
            // sheet labels and the lookup below use the same items.
            var menus = Menus?.Where(menu => !menu.ReadOnly).ToList();
            // If Menus is null, or every entry is ReadOnly, nothing is shown.
            if (menus == null || menus.Count == 0)
            {
                return;
            }

            // The sheet has no title and no destructive button; it returns the text of the button
            // that was tapped.
            var chosen = await Application.Current.MainPage.DisplayActionSheet(null, "Cancel", null, menus.Select(menu => menu.Text).ToArray());
            // Matching is by text, so when texts repeat, the first such menu wins; a result that
            // equals no menu text fires nothing.
            var menuItem = menus.FirstOrDefault(menu => menu.Text == chosen);
            if (menuItem != null)
            {
                FireMenuSelectedEvent(menuItem);
            }
        }
    }
}
