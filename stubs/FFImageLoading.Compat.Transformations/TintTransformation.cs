// Stand-in for the FFImageLoading.Transformations package: the tint transformation (FFImageLoading.Transformations.TintTransformation).
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    /// <summary>Tints an image with a colour given as hex ("#RRGGBB" or "#AARRGGBB").</summary>
    public class TintTransformation : ITransformation
    {
        public TintTransformation()
        {
        }

        public TintTransformation(string hexColor)
        {
            HexColor = hexColor;
        }

        public string HexColor { get; set; }

        /// <summary>When true the image's visible pixels take the colour outright instead of being blended with it.</summary>
        public bool EnableSolidColor { get; set; }

        public override string ToString() => $"Tint {HexColor}{(EnableSolidColor ? " (solid)" : string.Empty)}";
    }
}
