/*
 * Handles the past-seven-days charts. The view counts as active while that segment is selected,
 * and wind readings are turned into a speed series of actual values only.
 */
using Common.Phenomena.Interfaces;
using CybeTra.Core.Common;
using CybeTra.Core.DataStores.Interfaces;
using CybeTra.Core.Extensions;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Services.Interfaces;


namespace CybeTra.Core.PartialViewModels
{
    public class BasePastSevenDaysChartPartialViewModel : BaseSevenDaysChartPartialViewModel
    {
        public BasePastSevenDaysChartPartialViewModel(
            ITranslateService translateService,
            IGrowingConditionsManager growingConditionsManager,
            IDiagnosticsService diagnosticsService,
            IUserDataManager userDataManager,
            IGrowingConditionsDataStore growingConditionsDataStore,
            ITimeZoneService timeZoneService,
            IUnitDetailsManager unitDetailsManager)
            : base(
                  translateService,
                  growingConditionsManager,
                  diagnosticsService,
                  userDataManager,
                  growingConditionsDataStore,
                  timeZoneService,
                  unitDetailsManager)
        {
        }

        /// <summary>
        /// The getter is computed from the data store's selected segment and ignores the stored
        /// flag. The inherited setter still updates that flag and raises IsActiveChanged.
        /// </summary>
        public override bool IsActive => GrowingConditionsDataStore.CurrentlySelectedSegment.Value == GrowingConditionsSegments.PastSevenDays;

        protected async Task ProcessWindReadings(WindReadings windReadings, DateTimeOffset weekAgoOffset, DateTimeOffset beginningOfTodayOffset)
        {
            // windReadings must not be null, since it is dereferenced without a check; only
            // missing speed metadata is tolerated, and it leaves the units empty.
            string unitsDisplay = string.Empty;
            if (windReadings.SpeedReadings?.Metadata != null)
            {
                unitsDisplay = await windReadings.SpeedReadings.Metadata.Units.ToDisplayUnit(UnitDetailsManager);
            }

            var speedDataPoints = windReadings.ToDataPoints(
                weekAgoOffset,
                beginningOfTodayOffset,
                DateTimeOffset.UtcNow,
                TimeZoneService,
                UserDataManager,
                unitsDisplay,
                WindSpeedDisplayFormat);

            // Unlike the next-seven-days variant, which skips work when there is no chart, this
            // creates the wind chart if needed before it is used below.
            EnsureWindChartInitialized();

            // True only when more than five points have a non-zero Angle, and false when there are
            // no points at all.
            WindChart.HasWindDirectionPoints = speedDataPoints?.Count(dp => dp.Angle != 0) > 5;

            // Only the primary series is filled, with interval 5 and the diagnostics service
            // passed through; no predictions are plotted for past days.
            WindChart.PopulatePrimarySeries(
                speedDataPoints,
                unitsDisplay,
                5d,
                DiagnosticsService,
                true);

            FinishProcessingReadings();
        }
    }
}
