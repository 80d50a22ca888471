/*
 * Tells a Load (0) apart from a Trip (1).
 */
namespace TransApp.Base.Enums
{
    public enum LoadType
    {
        Load,
        Trip
    }
}
