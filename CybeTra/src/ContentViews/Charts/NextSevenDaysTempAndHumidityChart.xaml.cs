/*
 * Supplies a seven-day base chart view with its XAML-defined chart control and the
 * temperature-and-humidity model taken from its view model.
 */
using CybeTra.Controls;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.PartialViewModels;
using Syncfusion.Maui.Charts;

namespace CybeTra.ContentViews.Charts
{
    public partial class NextSevenDaysTempAndHumidityChart : BaseNextSevenDaysChart
    {
        public NextSevenDaysTempAndHumidityChart()
        {
            InitializeComponent();
        }

        public override BaseSfChart Chart => SfChart;
        /// <summary>
        /// A null view model gives a null chart model.
        /// </summary>
        protected override IChart? ChartModel =>
            ((BaseChartPartialViewModel?)ViewModel)?.TempAndHumidityChart;
    }
}
