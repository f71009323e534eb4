/*
 * Carries a TileModel to the day tile chart; the parameterless constructor leaves it null.
 */
namespace CybeTra.Core.Models.NavigationParameters;

public class DayTileChartNavigationParameters
{
    public DayTileChartNavigationParameters()
    {
    }

    public DayTileChartNavigationParameters(TileModel tileModel)
    {
        TileModel = tileModel;
    }

    public TileModel TileModel { get; set; }
}
