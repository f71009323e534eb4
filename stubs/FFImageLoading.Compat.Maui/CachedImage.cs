// Stand-in for the FFImageLoading.Maui package: the image view with its transformation list (FFImageLoading.Maui.CachedImage).
using Microsoft.Maui.Controls;
using FFImageLoading.Work;

namespace FFImageLoading.Maui
{
    /// <summary>
    /// A plain MAUI <see cref="Image"/> (Source, Aspect as MAUI's) that carries the transformations
    /// to apply to the loaded image. Nothing is drawn here (no renderer).
    /// </summary>
    public class CachedImage : Image
    {
        public static readonly BindableProperty TransformationsProperty = BindableProperty.Create(
            nameof(Transformations), typeof(List<ITransformation>), typeof(CachedImage),
            defaultValueCreator: _ => new List<ITransformation>());

        public List<ITransformation> Transformations
        {
            get => (List<ITransformation>)GetValue(TransformationsProperty);
            set => SetValue(TransformationsProperty, value);
        }
    }
}
