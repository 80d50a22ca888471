/*
 * POD exception codes, from POD = 0 to PODdeliveredshort = 3.
 */
namespace TransApp.Base.Enums
{
    public enum PODExceptionCode
    {
        POD,
        PODdelivereddamaged,
        PODdeliveredover,
        PODdeliveredshort
    }
}
