/*
 * Plugs a XAML-defined chart into the shared seven-day chart base, supplying its chart control and
 * the delta T chart model from the view model.
 */
namespace CybeTra.ContentViews.Charts
{
    [Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class NextSevenDaysDeltaTChart : global::CybeTra.ContentViews.Charts.BaseNextSevenDaysChart
    {
        public NextSevenDaysDeltaTChart()
        {
            InitializeComponent();
        }

        public override global::CybeTra.Controls.BaseSfChart Chart => SfChart;

        /// <summary>
        /// Gives null while ViewModel is null; a ViewModel of any other type makes the cast throw.
        /// </summary>
        protected override global::CybeTra.Core.Models.Charts.Interfaces.IChart ChartModel =>
            ((global::CybeTra.Core.PartialViewModels.BaseChartPartialViewModel)ViewModel)?.DeltaTChart;
    }
}
