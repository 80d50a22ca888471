/*
 * Pairs a text string with a second string meant for highlighting, stored as plain settable
 * properties without validation.
 */
namespace LorleVo.Components.AutoCompleteTextFieldControl
{
    public class FilterText
    {
        public string Text { get; set; }
        public string TextToHighLight { get; set; }

        /// <summary>
        /// Leaves both properties null until they are assigned.
        /// </summary>
        public FilterText()
        {
        }

        public FilterText(string text, string highLightText)
        {
            this.Text = text;
            this.TextToHighLight = highLightText;
        }
    }
}
