// Stand-in for Syncfusion.Maui.Charts (internal helper): nested chart settings become logical children so they share the binding context.
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.Charts;

internal static class ChartElementHelper
{
    /// <summary>Property-changed callback for a property holding a nested element (style, title, settings).</summary>
    public static void OnChildChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var parent = (Element)bindable;
        if (oldValue is Element oldElement)
            parent.RemoveLogicalChild(oldElement);
        if (newValue is Element newElement)
            parent.AddLogicalChild(newElement);
    }
}
