/*
 * Operations VIEW, CREATE, UPDATE and DELETE, numbered 0 to 3 in that order.
 */
namespace TransApp.Base.Enums
{
    public enum DockCommentmentOptions
    {
        VIEW,
        CREATE,
        UPDATE,
        DELETE
    }
}
