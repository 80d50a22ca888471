/*
 * Load attribute kinds numbered from TOTAL_PALLETS = 0 to FLEXIBLE_QUANTITY_5 = 18. Inserting a
 * member shifts the number of every later member, which matters wherever the values are stored or
 * compared as ints.
 */
namespace TransApp.Base.Enums
{
    public enum LoadDetailType
    {
        TOTAL_PALLETS,
        TOTAL_PIECES,
        WEIGHT,
        TOTAL_SHIPMENTS,
        COMMODITY,
        VOLUME,
        UNLOADED_DISTANCE,
        OUT_OF_ROUTE_DISTANCE,
        TRACTOR_EQUIPMENT_TYPE,
        TRAILER_EQUIPMENT_TYPE,
        TRACTOR_NUMBER,
        LADEN_LENGTH,
        ORDER_VALUE,
        DECLARED_VALUE,
        FLEXIBLE_QUANTITY_1,
        FLEXIBLE_QUANTITY_2,
        FLEXIBLE_QUANTITY_3,
        FLEXIBLE_QUANTITY_4,
        FLEXIBLE_QUANTITY_5
    }
}
