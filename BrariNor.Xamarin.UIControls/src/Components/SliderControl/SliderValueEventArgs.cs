/*
 * Event data holding a double value, set only in the constructor through the private setter.
 */
using System;

namespace LorleVo.Components.SliderControl
{
    public class SliderValueEventArgs : EventArgs
    {
        public SliderValueEventArgs(double value)
        {
            Value = value;
        }

        public double Value { get; private set; }
    }
}
