/*
 * Page code-behind whose layout and controls all come from its XAML markup.
 */
using CybeTra.Core.Models.DaySummary;
using CybeTra.Core.ViewModels.GrowingConditions;
using Syncfusion.Maui.PullToRefresh;

namespace CybeTra.Views.GrowingConditions;

public partial class NextFourteenDaysChartPage : BaseContentPage
{
    public NextFourteenDaysChartPage()
    {
        // Builds the XAML-declared controls into this page.
        InitializeComponent();
    }
}
