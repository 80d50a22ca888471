/*
 * Tender level; TRIP = 0 is the default, and None is 2, not zero.
 */
namespace TransApp.Base.Enums
{
	public enum TenderedLevel
	{
		TRIP,
		LOAD,
		None
	}
}
