/*
 * Freight charge line items, numbered in order from Gross = 0 to Rate = 6.
 */
namespace TransApp.Base.Enums
{
    public enum FreightChargesItem
    {
        Gross,
        Surcharge_Discount,
        Net,
        Adjustments,
        Total,
        Units,
        Rate
    }
}
