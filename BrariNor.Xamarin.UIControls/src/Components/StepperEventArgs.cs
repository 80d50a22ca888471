/*
 * Event data holding a stepper value, fixed at construction.
 */
using System;

namespace LorleVo.Components
{
    public class StepperEventArgs : EventArgs
    {
        public double Value { get; private set; }
        public StepperEventArgs(double value)
        {
            Value = value;
        }
    }
}
