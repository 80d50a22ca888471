/*
 * Media sources CAMERA, GALLERY and FILE_EXPLORER, numbered 0 to 2.
 */
namespace TransApp.Base.Enums
{
    public enum MediaOption
    {
        CAMERA,
        GALLERY,
        FILE_EXPLORER
    }
}
