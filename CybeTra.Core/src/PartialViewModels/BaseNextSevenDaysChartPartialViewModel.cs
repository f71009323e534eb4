/*
 * Handles the next-seven-days charts. The view counts as active only while that segment is
 * selected in the data store, and wind readings are turned into a speed series that includes
 * predictions.
 */
using Common.Phenomena.Interfaces;
using CybeTra.Core.Common;
using CybeTra.Core.DataStores.Interfaces;
using CybeTra.Core.Extensions;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.PartialViewModels
{
    public class BaseNextSevenDaysChartPartialViewModel : BaseSevenDaysChartPartialViewModel
    {
        public BaseNextSevenDaysChartPartialViewModel(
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
        /// Only the getter is overridden: it ignores the stored flag and checks the data store's
        /// selected segment. Setting IsActive still goes through the base setter and raises
        /// IsActiveChanged.
        /// </summary>
        public override bool IsActive => GrowingConditionsDataStore.CurrentlySelectedSegment.Value == GrowingConditionsSegments.NextSevenDays;

        protected async Task ProcessWindReadings(Models.GrowingConditions.WindReadings windReadings, DateTimeOffset from, DateTimeOffset to)
        {
            // Unlike the past-seven-days variant, nothing is created here: a missing wind chart or
            // missing readings make this return without calling FinishProcessingReadings.
            if (WindChart == null || windReadings == null)
            {
                return;
            }

            string unitDisplay = string.Empty;
            if (windReadings.SpeedReadings?.Metadata != null)
            {
                unitDisplay = await windReadings.SpeedReadings.Metadata.Units.ToDisplayUnit(UnitDetailsManager);
            }

            // The current UTC time is passed alongside the from–to range, so the resulting points
            // depend on when this runs.
            var speedDataPoints = windReadings.ToDataPoints(
                from,
                to,
                DateTimeOffset.UtcNow,
                TimeZoneService,
                UserDataManager,
                unitDisplay,
                WindSpeedDisplayFormat);

            // More than five points with a non-zero Angle are needed: six gives true, five gives
            // false. If there are no points, the lifted comparison gives false.
            WindChart.HasWindDirectionPoints = speedDataPoints?.Count(dp => dp.Angle != 0) > 5;

            WindChart.PopulatePrimaryActualsAndPredictionsSeries(
                speedDataPoints,
                unitDisplay,
                5d,
                null,
                null,
                null,
                false,
                true);

            FinishProcessingReadings();
        }
    }
}
