/*
 * Task kinds on a stop's details, from ProofProcessing = 0 to PodStatus = 3.
 */
namespace TransApp.Base.Enums
{
    public enum CarrierStopDetailsTaskType
    {
        ProofProcessing,
        CompletePick,
        CompleteDrop,
        PodStatus
    }
}
