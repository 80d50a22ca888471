using LorleVo.CustomRenderer;

namespace LorleVo.SolneTra
{
    /// <summary>
    /// A card: a CustomFrame whose Type (elevated, outlined, regular) sets its look.
    /// </summary>
    public class CardComponent : CustomFrame
    {
    }
}
