/*
 * Message outcomes; SUCCESS = 0 is the default and ExternallyCompleted = 3.
 */
namespace TransApp.Base.Enums
{
    public enum MessageStatus
    {
        SUCCESS,
        FAIL,
        PENDING,
        ExternallyCompleted
    }
}
