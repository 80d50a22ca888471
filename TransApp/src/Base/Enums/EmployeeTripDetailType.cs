/*
 * Two employee trip detail kinds: Planned = 0 and Execution = 1.
 */
namespace TransApp.Base.Enums
{
    public enum EmployeeTripDetailType
    {
        Planned,
        Execution
    }
}
