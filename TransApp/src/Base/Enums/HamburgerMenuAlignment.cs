/*
 * Menu side: Left = 0, the default, or Right = 1.
 */
namespace TransApp.Base.Enums
{
    public enum HamburgerMenuAlignment
    {
        Left,
        Right
    }
}
