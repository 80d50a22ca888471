/*
 * Trigger modes; NONE = 0 is the default, through POD_WITHOUT_SHIPMENT_ACTUALS = 3.
 */
namespace TransApp.Base.Enums
{
    public enum PodStatusTrigger
    {
        NONE,
        POD_STOP_LEVEL,
        POD_WITH_SHIPMENT_ACTUALS,
        POD_WITHOUT_SHIPMENT_ACTUALS
    }
}
