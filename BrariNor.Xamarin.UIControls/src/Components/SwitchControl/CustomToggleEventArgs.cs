/*
 * Event data carrying a boolean toggle value, which only its constructor can set.
 */
using System;

namespace LorleVo.Components.SwitchControl
{
    public class CustomToggleEventArgs: EventArgs
    {
        public CustomToggleEventArgs(bool value)
        {
            Value = value;
        }

        public bool Value { get; private set; }
    }
}
