/*
 * Supplies the base seven-day chart with its chart control and the view model's temperature and
 * humidity chart data.
 */
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;
using CybeTra.Controls;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.PartialViewModels;
using Syncfusion.Maui.Charts;

namespace CybeTra.ContentViews.Charts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PastSevenDaysTempAndHumidityChart : BasePastSevenDaysChart
    {
        public override BaseSfChart Chart => SfChart;

        /// <summary>
        /// Null when ViewModel is null; a ViewModel of another type throws InvalidCastException.
        /// </summary>
        protected override IChart ChartModel => ((BaseChartPartialViewModel)this.ViewModel)?.TempAndHumidityChart;

        public PastSevenDaysTempAndHumidityChart()
        {
            // Loads the XAML layout.
            this.InitializeComponent();
        }
    }
}
