/*
 * Options for filtering autocomplete suggestions and placing the suggestion box.
 */
namespace LorleVo.Components.AutoCompleteTextFieldControl
{
    public enum AutoCompleteFilterCriteria
    {
        StartsWith,
        EndsWidth,
        Contains
    }

    public enum SuggestionsBoxPlacement
    {
        Top,
        Bottom,
        Auto
    }
}
