using Syncfusion.Maui.Charts;
using CybeTra.Core.ViewModels.DetailedCharts;
using CybeTra.Core.Models.DetailedCharts;
using Microsoft.Maui.Controls.Xaml;

namespace CybeTra.Views.DetailedCharts;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class StandardOperatingProceduresHourlyChartPage : BaseContentPage
{
}
