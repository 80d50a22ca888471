// Stand-in for FFImageLoading.Transformations.RoundedTransformation (package
// FFImageLoading.Transformations): the corner radius an image is cut to. Nothing is drawn.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class RoundedTransformation : ITransformation
    {
        public double Radius { get; set; }
    }
}
