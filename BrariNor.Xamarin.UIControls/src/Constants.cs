namespace LorleVo
{
    /// <summary>
    /// Constants
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// IS_FOCUSED
        /// </summary>
        public const string IS_FOCUSED = "IsFocused";

        /// <summary>
        /// EXCEPTION
        /// </summary>
        public const string EXCEPTION = "Exception occurs at : ";

        /// <summary>
        /// TOGGLE_STATE_END
        /// </summary>
        public const string TOGGLE_STATE_END = "End";
      
        /// <summary>
        /// TOGGLE_STATE_CHANGING
        /// </summary>
        public const string TOGGLE_STATE_CHANGING = "Changing";

        /// <summary>
        /// SWITCH_ON
        /// </summary>
        public const string SWITCH_ON = "SwitchOn";

        /// <summary>
        /// SWITCH_OFF
        /// </summary>
        public const string SWITCH_OFF = "SwitchOff";

        /// <summary>
        /// HIDE_KEYBOARD
        /// </summary>
        public const string HIDE_KEYBOARD = "HideKeyboard";

        /// <summary>
        /// DATEFORMAT_ENUS
        /// </summary>
        public const string DATEFORMAT_ENUS = "MM/dd/yyyy";

        /// <summary>
        /// Control enable opacity  - 100%
        /// </summary>
        public const float ENABLE_OPACITY = 1.0f;

        /// <summary>
        /// Control disable opacity  - 60%
        /// </summary>
        public const float DISABLE_OPACITY = 0.6f;
    }
}
