/*
 * Stop confirmation modes: QUICK_CONFIRM = 0, the default, or CHECK_IN_AND_CHECK_OUT = 1.
 */
namespace TransApp.Base.Enums
{
    public enum StopConfirmationWorkflow
    {
        QUICK_CONFIRM,
        CHECK_IN_AND_CHECK_OUT
    }
}
