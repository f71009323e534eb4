/*
 * Predictions chart with a today/tomorrow toggle; ShowingTomorrow is always the inverse, and it is
 * re-announced only when ShowingToday actually changes.
 */
namespace CybeTra.Core.Models.Charts
{
    public class TodayTomorrowChart : PredictionsChart
    {
        private bool showingToday = true;
        public bool ShowingToday
        {
            get => showingToday;
            set
            {
                if (SetProperty(ref showingToday, value))
                {
                    RaisePropertyChanged(nameof(ShowingTomorrow));
                }
            }
        }
        public bool ShowingTomorrow => !ShowingToday;
    }
}
