namespace TransApp.Base.Enums
{
    /// <summary>
    /// default(CarrierLoadStatus) is Tendered, not None.
    /// </summary>
    public enum CarrierLoadStatus
    {
        Tendered,
        TenderAccepted,
        InTransit,
        Planned,
        Completed,
        Open,
        None,
        Accepted
    }
}
