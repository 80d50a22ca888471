// Stand-in for FFImageLoading.Work.ITransformation (package FFImageLoading): what a CachedImage's
// Transformations list holds. Nothing is drawn, so it has no members.
namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}
