/*
 * Passes the tapped menu item to NavigationItemClicked handlers through Value.
 */
using System;
using LorleVo.Models;

namespace LorleVo.Components
{
    public class CustomBottomMenuEventArgs : EventArgs
    {
        public CustomBottomMenuEventArgs(IBottomBarMenuModel value)
        {
            Value = value;
        }
        public IBottomBarMenuModel Value { get; private set; }
    }
}
