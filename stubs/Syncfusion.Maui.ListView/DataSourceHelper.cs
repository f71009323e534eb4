// Stand-in for Syncfusion.Maui.DataSource.Extensions (DataSourceHelper).
using Syncfusion.Maui.DataSource;

namespace Syncfusion.Maui.DataSource.Extensions;

public static class DataSourceHelper
{
    /// <summary>The last item of a group, or null for an empty group.</summary>
    public static object GetGroupLastItem(GroupResult group) => group.Items.LastOrDefault();
}
