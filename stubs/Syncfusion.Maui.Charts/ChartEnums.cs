// Stand-in for Syncfusion.Maui.Charts (enumerations the XAML and code name).
namespace Syncfusion.Maui.Charts;

public enum ZoomMode
{
    X,
    Y,
    XY,
}

/// <summary>
/// Lacks the library's Milliseconds and Seconds members.
/// </summary>
public enum DateTimeIntervalType
{
    Auto,
    Minutes,
    Hours,
    Days,
    Months,
    Years,
}

public enum EdgeLabelsDrawingMode
{
    Center,
    Shift,
    Fit,
}

public enum ChartAutoScrollingMode
{
    Start,
    End,
}

public enum ChartAxisLabelAlignment
{
    Start,
    Center,
    End,
}

public enum DataLabelPlacement
{
    Auto,
    Inner,
    Center,
    Outer,
}
