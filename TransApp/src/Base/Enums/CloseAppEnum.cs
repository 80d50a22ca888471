/*
 * The argument type of ICloseApplication.CloseApplication: VersionClicked = 0, CloseApp = 1.
 */
namespace TransApp.Base.Enums
{
    public enum CloseAppEnum
    {
        VersionClicked,
        CloseApp
    }
}
