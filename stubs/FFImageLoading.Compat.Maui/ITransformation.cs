// Stand-in for the FFImageLoading.Maui package: the transformation contract (FFImageLoading.Work.ITransformation).
namespace FFImageLoading.Work
{
    /// <summary>A change applied to an image after it is loaded.</summary>
    public interface ITransformation
    {
    }
}
