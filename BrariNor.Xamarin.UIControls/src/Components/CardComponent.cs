using LorleVo.CustomRenderer;

namespace LorleVo.Components
{
    /// <summary>
    /// A card: a CustomFrame whose Type (elevated, outlined, regular) sets its look.
    /// </summary>
    public class CardComponent : CustomFrame
    {
    }
}
