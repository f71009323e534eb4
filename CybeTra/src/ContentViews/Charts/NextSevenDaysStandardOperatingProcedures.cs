/*
 * Builds in code the cell for a day with no SOP data: a dark grey box sized by this chart's
 * BlockHeight and BlockWidth, which on a single tap runs the chart context's
 * SOPListItemSelectedCommand with the box's own data item.
 */
using Microsoft.Maui.Controls;

namespace CybeTra.ContentViews.Charts;

public partial class NextSevenDaysStandardOperatingProcedures : BaseNextSevenDaysChart
{
    private object LoadDataTemplate()
    {
        BoxView boxView = new BoxView();
        boxView.SetValue(Element.AutomationIdProperty, "SOPEmptyItemBoxView");
        // The colour comes from this view's resources first and otherwise from the application's,
        // whose indexer throws if the key is absent there too.
        boxView.SetValue(VisualElement.BackgroundColorProperty, Resources.TryGetValue("NoSOPDataDarkGreyColor", out var color) ? color : Application.Current?.Resources["NoSOPDataDarkGreyColor"]);
        // The size bindings use the chart itself as the source, so every box follows the chart's
        // block size rather than its item's properties.
        boxView.SetBinding(VisualElement.HeightRequestProperty, new Binding("BlockHeight", source: this));
        boxView.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
        boxView.SetBinding(VisualElement.WidthRequestProperty, new Binding("BlockWidth", source: this));
        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SOPListItemSelectedCommand", source: this));
        // "." passes the box's current BindingContext, the templated item, as the command
        // parameter.
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        tapGestureRecognizer.SetValue(TapGestureRecognizer.NumberOfTapsRequiredProperty, 1);
        boxView.GestureRecognizers.Add(tapGestureRecognizer);
        return boxView;
    }
}
