/*
 * Distance units; MILES = 0 is the default, and KILOMETERS = 1.
 */
namespace TransApp.Base.Enums
{
    public enum DistanceUOM
    {
        MILES,
        KILOMETERS
    }
}
