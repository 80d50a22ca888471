/*
 * Short stop type codes: P = 0, D = 1, PD = 2.
 */
namespace TransApp.Base.Enums
{
    public enum StopTypeInitial
    {
        P,
        D,
        PD
    }
}
