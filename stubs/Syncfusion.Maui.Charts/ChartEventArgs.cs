// Stand-in for Syncfusion.Maui.Charts (event arguments of axis labels, axis ranges, trackball and selection).
namespace Syncfusion.Maui.Charts;

/// <summary>An axis label being made; handlers may replace <see cref="Label"/>.</summary>
public class ChartAxisLabelEventArgs : EventArgs
{
    public ChartAxisLabelEventArgs(string label, double position)
    {
        Label = label;
        Position = position;
    }

    public string Label { get; set; }

    /// <summary>The axis value of the label.</summary>
    public double Position { get; }
}

/// <summary>The new data range of an axis.</summary>
public class ActualRangeChangedEventArgs : EventArgs
{
    public ActualRangeChangedEventArgs(double actualMinimum, double actualMaximum)
    {
        ActualMinimum = actualMinimum;
        ActualMaximum = actualMaximum;
    }

    public double ActualMinimum { get; }

    public double ActualMaximum { get; }
}

/// <summary>A data point under the trackball.</summary>
public class TrackballPointInfo
{
    public TrackballPointInfo(ChartSeries series, object dataItem)
    {
        Series = series;
        DataItem = dataItem;
    }

    public ChartSeries Series { get; }

    public object DataItem { get; }
}

/// <summary>The data points under the trackball, one per series.</summary>
public class TrackballEventArgs : EventArgs
{
    public TrackballEventArgs(List<TrackballPointInfo> trackballPointsInfo) => TrackballPointsInfo = trackballPointsInfo;

    public List<TrackballPointInfo> TrackballPointsInfo { get; }
}

/// <summary>The data points selected and deselected.</summary>
public class ChartSelectionChangedEventArgs : EventArgs
{
    public ChartSelectionChangedEventArgs(IList<int> newIndexes, IList<int> oldIndexes)
    {
        NewIndexes = newIndexes;
        OldIndexes = oldIndexes;
    }

    public IList<int> NewIndexes { get; }

    public IList<int> OldIndexes { get; }
}
