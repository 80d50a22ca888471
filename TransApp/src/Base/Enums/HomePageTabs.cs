/*
 * Home page tabs, Execution = 0 to Offered = 4; IPaginationService takes one as its tab argument.
 */
namespace TransApp.Base.Enums
{
    public enum HomePageTabs
    {
        Execution,
        Planning,
        Tendered,
        Accepted,
        Offered
    }
}
