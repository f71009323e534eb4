namespace CybeTra.Core.Models.Interfaces
{
    /// <summary>
    /// A tile's stream key plus the name shown on the tile.
    /// </summary>
    public interface ITileConfiguration : IPhenomenaStreamUniqueKeyAware
    {
        string Name { get; }
    }
}
