/*
 * Weight units: LB = 0, TN = 1, KG = 2, T = 3.
 */
namespace TransApp.Base.Enums
{
    public enum WeightUOM
    {
        LB,
        TN,
        KG,
        T
    }
}
