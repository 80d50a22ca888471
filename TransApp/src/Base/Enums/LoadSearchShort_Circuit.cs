/*
 * Flag enum with TRUE = 0 and FALSE = 1, so its default is TRUE.
 */
namespace TransApp.Base.Enums
{
    public enum LoadSearchShort_Circuit
    {
        TRUE,
        FALSE
    }
}
