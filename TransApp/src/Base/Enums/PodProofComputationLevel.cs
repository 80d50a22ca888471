/*
 * Level for proof computation: STOP = 0, the default, or SHIPMENT = 1.
 */
namespace TransApp.Base.Enums
{
    public enum PodProofComputationLevel
    {
        STOP,
        SHIPMENT
    }
}
