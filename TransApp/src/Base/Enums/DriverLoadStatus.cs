/*
 * Driver load states, from Offered = 0 to PartiallyCompleted = 3.
 */
namespace TransApp.Base.Enums
{
    public enum DriverLoadStatus
    {
        Offered,
        Accepted,
        Completed,
        PartiallyCompleted
    }
}
