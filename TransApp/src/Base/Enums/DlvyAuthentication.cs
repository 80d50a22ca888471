/*
 * Authentication modes from NONE = 0, the default, to SOG_OR_CCODE = 3.
 */
namespace TransApp.Base.Enums
{
    public enum DlvyAuthentication
    {
        NONE,
        SIGN_ON_GLASS,
        CONFIRMATION_CODE,
        SOG_OR_CCODE
    }
}
