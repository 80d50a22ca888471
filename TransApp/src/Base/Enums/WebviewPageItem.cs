/*
 * camelCase names, so ToString() gives "pageId", "pageName", "pageLink" or "userType".
 */
namespace TransApp.Base.Enums
{
    public enum WebviewPageItem
    {
        pageId,
        pageName,
        pageLink,
        userType
    }
}
