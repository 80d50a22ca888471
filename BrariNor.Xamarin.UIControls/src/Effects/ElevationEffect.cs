using Xamarin.Forms;

namespace LorleVo.Effects
{
    /// <summary>
    /// Shadow depth under a view; a platform effect named "LorleVo.ElevationEffect" draws it.
    /// </summary>
    public class ElevationEffect : RoutingEffect
    {
        public ElevationEffect() : base("LorleVo.ElevationEffect")
        {
        }

        public float Elevation { get; set; }
    }
}
