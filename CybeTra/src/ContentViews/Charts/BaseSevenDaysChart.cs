/*
 * Seven-day chart view whose axis label handler parses each label with DayTimeDateFormat and
 * places it in the site's time zone offset. It then asks the virtual ShouldShowPrimaryAxisLabel
 * whether to keep the label, and rewrites a kept label as a translated weekday or an hour.
 * Subclasses narrow the visible window by overriding that check. One SelectedOADate subscription
 * is kept for the current view model and replaced when the view model changes.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Charts;
using CybeTra.Core;
using CybeTra.Core.Common;
using CybeTra.Core.Extensions;
using CybeTra.Core.PartialViewModels;
using CybeTra.Core.ViewModels.GrowingConditions;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.ViewModels.Interfaces;
using CybeTra.Core.Helpers;

namespace CybeTra.ContentViews.Charts;

public class BaseSevenDaysChart : BaseChart
{
    private BaseSevenDaysChartPartialViewModel previousViewModel;
    private IDisposable selectedOADateSubscription;

    protected BaseSevenDaysChartPartialViewModel ViewModel =>
        BindingContext as BaseSevenDaysChartPartialViewModel;

    public void PrimaryAxisLabelCreatedHandler(object sender, ChartAxisLabelEventArgs e)
    {
        // Labels that fail to parse in the current culture, or that arrive with no view model
        // bound, are left unchanged.
        if (!DateTime.TryParseExact(e.Label, DayTimeDateFormat, CultureInfo.CurrentCulture,
                DateTimeStyles.None, out var labelDateTime) || ViewModel == null)
        {
            return;
        }

        var nowInSiteTime =
            DateTimeOffset.UtcNow.ToOffset(ViewModel.UserDataManager.SiteTimeZoneOffset);

        // The parsed wall-clock time is given the site offset rather than converted to it, so
        // "…1430" means 14:30 at the site.
        var labelDateTimeInSiteTime =
            new DateTimeOffset(labelDateTime, ViewModel.UserDataManager.SiteTimeZoneOffset);

        if (!ShouldShowPrimaryAxisLabel(nowInSiteTime, labelDateTimeInSiteTime))
        {
            e.Label = string.Empty;
            return;
        }

        var translatedDayOfTheWeek = ViewModel.TranslateService?.GetTranslatedString(
            Constants.Charts.ChartDailyLabelDayOfTheWeekMapping[
                labelDateTime.DayOfWeek]);

        // When no translation is found, the original label stays, even for a non-midnight time.
        if (string.IsNullOrWhiteSpace(translatedDayOfTheWeek))
        {
            return;
        }

        // A non-midnight label shows the hour instead of the weekday; 14:30 becomes "2 PM" in an
        // English culture.
        if (labelDateTime.TimeOfDay.Ticks != 0)
        {
            translatedDayOfTheWeek = labelDateTime.ToString("h tt") ?? "";
        }

        e.Label = translatedDayOfTheWeek;
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        // Rebinding to the same view model that already has a subscription does nothing.
        if (previousViewModel == ViewModel && selectedOADateSubscription != null)
        {
            return;
        }

        if (previousViewModel != ViewModel)
        {
            // Exceptions from disposing the old subscription are swallowed so that rebinding
            // continues.
            try
            {
                selectedOADateSubscription?.Dispose();
            }
            catch (Exception)
            {
            }
        }

        previousViewModel = ViewModel;

        // With no view model this stores null, so a later non-null binding subscribes again.
        selectedOADateSubscription = ViewModel?.SelectedOADate.Subscribe(_ => { }, ViewModel.DiagnosticsService);
    }

    protected virtual bool ShouldShowPrimaryAxisLabel(DateTimeOffset nowInSiteTime,
        DateTimeOffset labelDateTimeInSiteTime)
    {
        return true;
    }
}
