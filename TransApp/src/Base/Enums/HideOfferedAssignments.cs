/*
 * Flag where TRUE = 0 and FALSE = 1, so default(HideOfferedAssignments) is TRUE.
 */
namespace TransApp.Base.Enums
{
    public enum HideOfferedAssignments
    {
        TRUE,
        FALSE
    }
}
