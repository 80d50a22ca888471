/*
 * Entity kinds with lowercase names, so ToString() yields "load", "trip", "refnum" or "shipment".
 */
namespace TransApp.Base.Enums
{
    public enum SearchEntityType
    {
        load,
        trip,
        refnum,
        shipment
    }
}
