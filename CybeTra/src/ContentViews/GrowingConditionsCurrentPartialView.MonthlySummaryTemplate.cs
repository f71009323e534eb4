/*
 * Builds the item template for monthly summaries, wrapping each MonthlySummaryView in a
 * bottom-margined Frame styled by "ComponentStyle", looked up in this view's resources and then
 * the application's.
 */
#nullable enable
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using CybeTra.Core.PartialViewModels;

namespace CybeTra.ContentViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class GrowingConditionsCurrentPartialView : BasePartialView
{
    private DataTemplate CreateMonthlySummaryTemplate()
    {
        // The factory runs for each realized item, so every item gets its own view and frame.
        return new DataTemplate(() =>
        {
            var summaryView = new MonthlySummaryView();
            // OneTime reads the command from the nearest ancestor whose binding context is
            // GrowingConditionsCurrentPartialViewModel, so later replacing that property isn't
            // picked up.
            summaryView.SetBinding(
                MonthlySummaryView.ToggleStateCommandProperty,
                new Binding(
                    "MonthlySummaryToggleStateCommand",
                    BindingMode.OneTime,
                    source: new RelativeBindingSource(
                        RelativeBindingSourceMode.FindAncestorBindingContext,
                        typeof(GrowingConditionsCurrentPartialViewModel))));

            var frame = new Frame
            {
                Margin = new Thickness(0d, 0d, 0d, 8d),
            };

            if (TryFindResource("ComponentStyle", out var style))
            {
                // If the resource isn't a Style, the cast yields null and the frame stays
                // unstyled.
                frame.Style = style as Style;
            }

            frame.Content = summaryView;
            return frame;
        });
    }

    /// <summary>
    /// Checks only this view's dictionary, then the application's; resources on intermediate
    /// parents are skipped.
    /// </summary>
    private bool TryFindResource(string key, out object? value)
    {
        if (Resources != null && Resources.TryGetValue(key, out value))
        {
            return true;
        }

        if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return true;
        }

        value = null;
        return false;
    }
}
