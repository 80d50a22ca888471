/*
 * Flag with TRUE = 0 and FALSE = 1, so the default value is TRUE.
 */
namespace TransApp.Base.Enums
{
    public enum EnableDlvyQrScan
    {
        TRUE,
        FALSE
    }
}
