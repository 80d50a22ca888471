/*
 * Carrier stop state; Pending is 0 and is therefore the default value.
 */
namespace TransApp.Base.Enums
{
    public enum CarrierStopStatus
    {
        Pending,
        Completed
    }
}
