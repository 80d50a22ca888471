/*
 * Carrier load states; the default value is Tendered (0), not None (6).
 */
namespace TransApp.Base.Enums
{
    public enum CarrierLoadStatus
    {
        Tendered,
        TenderAccepted,
        InTransit,
        Planned,
        Completed,
        Open,
        None
    }
}
