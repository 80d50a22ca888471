/*
 * Damage origins: WarehouseDamage = 0, TransportationDamage = 1, FactoryDamage = 2.
 */
namespace TransApp.Base.Enums
{
    public enum DamagedQuantity
    {
        WarehouseDamage,
        TransportationDamage,
        FactoryDamage
    }
}
