/*
 * Setting flag whose TRUE is 0 and FALSE is 1, unlike a bool cast to int.
 */
namespace TransApp.Base.Enums
{
    public enum AutoTransmitGeoData
    {
        TRUE,
        FALSE
    }
}
