/*
 * Dock schedule states; Not_Applicable = 0 is the default and Computed = 2.
 */
namespace TransApp.Base.Enums
{
    public enum DockScheduleStatus
    {
        Not_Applicable,
        Required_and_not_Computed,
        Computed
    }
}
