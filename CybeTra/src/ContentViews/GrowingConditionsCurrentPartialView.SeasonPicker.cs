/*
 * Loads the view's XAML and writes the season picker's selected index to the console on each
 * selection change.
 */
using CybeTra.Core;
using CybeTra.Core.Commands;
using CybeTra.Core.Models.DaySummary;
using CybeTra.Core.PartialViewModels;
using CybeTra.Core.Resx;
using CybeTra.Core.Services.Hardware;
using Syncfusion.Maui.Charts;

namespace CybeTra.ContentViews;

public partial class GrowingConditionsCurrentPartialView : BasePartialView
{
    public GrowingConditionsCurrentPartialView()
    {
        InitializeComponent();
    }

    private void Picker_SelectedIndexChanged(object sender, EventArgs e) 
    {
        // No newline is added, so repeated indexes run together; no selection prints -1.
        Console.Write(pickerGrowingCondotionsSeason.SelectedIndex);
    }
}
