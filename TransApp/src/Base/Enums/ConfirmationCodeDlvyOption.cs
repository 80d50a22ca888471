/*
 * Options SMS, EMAIL or BOTH; BOTH = 0 is the default value.
 */
namespace TransApp.Base.Enums
{
    public enum ConfirmationCodeDlvyOption
    {
        BOTH,
        SMS,
        EMAIL
    }
}
