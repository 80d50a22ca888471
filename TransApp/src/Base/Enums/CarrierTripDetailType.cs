/*
 * Carrier trip detail categories, from Tendered = 0 to Completed = 4.
 */
namespace TransApp.Base.Enums
{
    public enum CarrierTripDetailType
    {
        Tendered,
        Accepted,
        PartiallyAccepted,
        Planned,
        Completed
    }
}
