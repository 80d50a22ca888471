/*
 * Entity kinds for attachments, numbered from STOP = 0 to PROESSINGSTOP_SHIPMENT = 4.
 */
namespace TransApp.Base.Enums
{
	public enum AttachmentEntityType
	{
		STOP,
		TRIP,
		LOAD,
		SHIPMENT,
		PROESSINGSTOP_SHIPMENT,
	}
}
