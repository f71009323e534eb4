/*
 * Builds the item template for day summaries: each item becomes a DaySummaryTileView whose tap
 * runs the DaySummaryTapCommand of the nearest ancestor GrowingConditionsCurrentPartialViewModel.
 */
namespace CybeTra.ContentViews;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using CybeTra.Core.Models.DaySummary;
using CybeTra.Core.PartialViewModels;
using CybeTra.Core.ViewModels;
using Syncfusion.Maui.Charts;

public partial class GrowingConditionsCurrentPartialView : BasePartialView
{
    private static DataTemplate CreateDaySummaryTemplate() => new DataTemplate(() =>
    {
        var tile = new DaySummaryTileView();

        var tapGesture = new TapGestureRecognizer();
        // The command is looked up on an ancestor binding context of that view-model type rather
        // than on the item, and is read once.
        tapGesture.SetBinding(
            TapGestureRecognizer.CommandProperty,
            new Binding(
                "DaySummaryTapCommand",
                BindingMode.OneTime,
                source: new RelativeBindingSource(
                    RelativeBindingSourceMode.FindAncestorBindingContext,
                    typeof(GrowingConditionsCurrentPartialViewModel))));
        // The path "." passes the tile's own item as the command parameter.
        tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

        tile.GestureRecognizers.Add(tapGesture);
        return tile;
    });
}
