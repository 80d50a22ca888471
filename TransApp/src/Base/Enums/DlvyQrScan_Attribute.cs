/*
 * Shipment attributes: SHIPMENT_ID = 0 and SHIPMENT_NUM = 1.
 */
namespace TransApp.Base.Enums
{
    public enum DlvyQrScan_Attribute
    {
        SHIPMENT_ID,
        SHIPMENT_NUM
    }
}
