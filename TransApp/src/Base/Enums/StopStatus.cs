/*
 * Stop states numbered from Unprocessed = 0 to Dropped_and_Picked_Up = 13; UpcomingStop (3) and
 * Upcoming (4) are separate values.
 */
namespace TransApp.Base.Enums
{
    public enum StopStatus
    {
        Unprocessed,
        Completed,
        Current,
        UpcomingStop,
        Upcoming,
        Pending,
        Skipped,
        Pick_Up_Pending,
        Picked_Up,
        Drop_Pending,
        Dropped,
        Drop_and_Pick_Up_Pending,
        Dropped_Q_Pick_Up_Pending,
        Dropped_and_Picked_Up
    }
}
