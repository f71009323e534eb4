/*
 * Supplies the shared seven-day chart base with the leaf wetness data and the chart control
 * declared in this view's XAML.
 */
#nullable disable
using Microsoft.Maui.Controls.Xaml.Diagnostics;
using CybeTra.Common.Helpers;
using CybeTra.Controls;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.PartialViewModels;
using Syncfusion.Maui.Charts;
using Microsoft.Maui.Controls.Xaml;
using MRG = Microsoft.Maui.Controls.Grid;
using Microsoft.Maui.Controls;
using Microsoft.Maui;
using CybeTra.Core.Models.Charts.Interfaces;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
namespace CybeTra.ContentViews.Charts;

public partial class NextSevenDaysLeafWetnessChart : BaseNextSevenDaysChart
{
    public NextSevenDaysLeafWetnessChart()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Returns the control named in the XAML, so it stays null until InitializeComponent has run in
    /// the constructor.
    /// </summary>
    public override BaseSfChart Chart => SfChart;
    /// <summary>
    /// Read afresh on each access, so it follows whatever ViewModel holds at that moment.
    /// </summary>
    protected override IChart ChartModel => ViewModel.LeafWetnessChart;
}
