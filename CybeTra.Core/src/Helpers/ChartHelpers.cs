/*
 * Turns chart axis label strings into display text and works out axis bounds. Each label formatter
 * parses the label with the given exact format in the current culture. It returns the input
 * unchanged when the label or format is blank, when the service is missing or when parsing fails.
 * Otherwise it maps the parsed time to a translated hour or weekday label, or to an empty string
 * for ticks left without text. The two axis methods snap a minimum or maximum to an optional
 * threshold, then round it with the interval extensions.
 */
using Microsoft.Maui.Graphics;
using CybeTra.Core.Extensions;
using CybeTra.Core.Services.Interfaces;
using System;
using Charts = CybeTra.Core.Common.Constants.Charts;

namespace CybeTra.Core.Helpers
{
    public static class ChartHelpers
    {
        public static string FormatDailyChartLabel(string labelContent, ITranslateService translateService, string timeFormat)
        {
            if (string.IsNullOrWhiteSpace(labelContent) || translateService is null || string.IsNullOrWhiteSpace(timeFormat))
            {
                return labelContent;
            }

            if (!DateTime.TryParseExact(labelContent, timeFormat, null, System.Globalization.DateTimeStyles.None, out DateTime date))
            {
                return labelContent;
            }

            // Only every third hour gets text. For example, 15:00 picks the PM format key and "%h"
            // gives "3", the 12-hour hour with no leading zero; midnight yields "12" under the AM
            // key. Other hours return an empty label.
            if (date.Hour is 0 or 3 or 6 or 9 or 12 or 15 or 18 or 21)
            {
                if (translateService is not null)
                {
                    var formatKey = date.Hour < 12 ? "DayChartTimeAxisAmLabelFormat" : "DayChartTimeAxisPmLabelFormat";
                    var formattedHour = date.ToString("%h");
                    return string.Format(translateService.GetTranslatedString(formatKey), formattedHour);
                }
            }

            return string.Empty;
        }

        public static string FormatWeekdayChartLabel(string labelContent, ITranslateService translateService, string timeFormat)
        {
            if (string.IsNullOrWhiteSpace(labelContent) || translateService is null || string.IsNullOrWhiteSpace(timeFormat))
            {
                return labelContent;
            }

            if (!DateTime.TryParseExact(labelContent, timeFormat, null, System.Globalization.DateTimeStyles.None, out DateTime date))
            {
                return labelContent;
            }

            // The day of week selects a translation key from the constants mapping, and a blank
            // translation becomes an empty label.
            var weekDay = translateService.GetTranslatedString(Charts.ChartDailyLabelDayOfTheWeekMapping[date.DayOfWeek]);

            return string.IsNullOrWhiteSpace(weekDay) ? string.Empty : weekDay;
        }

        public static string FormatHourlyChartLabel(string labelContent, ITranslateService translateService, string timeFormat)
        {
            if (string.IsNullOrWhiteSpace(labelContent) || translateService is null || string.IsNullOrWhiteSpace(timeFormat))
            {
                return labelContent;
            }

            if (!DateTime.TryParseExact(labelContent, timeFormat, null, System.Globalization.DateTimeStyles.None, out DateTime date))
            {
                return labelContent;
            }

            // Unlike the daily formatter, every hour is labelled, using the same AM/PM key and
            // "%h" hour text.
            if (translateService is not null)
            {
                var formatKey = date.Hour < 12 ? "DayChartTimeAxisAmLabelFormat" : "DayChartTimeAxisPmLabelFormat";
                var formattedHour = date.ToString("%h");
                return string.Format(translateService.GetTranslatedString(formatKey), formattedHour);
            }

            return string.Empty;
        }

        public static string FormatSingleConditionChartLabel(string labelContent, ITranslateService translateService, string timeFormat)
        {
            if (string.IsNullOrWhiteSpace(labelContent) || translateService is null || string.IsNullOrWhiteSpace(timeFormat))
            {
                return labelContent;
            }

            if (!DateTime.TryParseExact(labelContent, timeFormat, null, System.Globalization.DateTimeStyles.None, out DateTime date))
            {
                return labelContent;
            }

            // Midnight is left out of this set because it gets its own two-line label below.
            if (date.Hour is 3 or 6 or 9 or 12 or 15 or 18 or 21)
            {
                var formatKey = date.Hour < 12 ? "DayChartTimeAxisAmLabelFormat" : "DayChartTimeAxisPmLabelFormat";
                var formattedHour = date.ToString("%h");
                return string.Format(translateService.GetTranslatedString(formatKey), formattedHour);
            }
            else if (date.Hour is 0)
            {
                // Midnight shows the date above a fixed, untranslated "12 am". For example, 5
                // March gives "5 Mar", a newline, then "12 am", with the month name taken from the
                // current culture.
                return date.ToString("d MMM") + Environment.NewLine + "12 am";
            }

            return string.Empty;
        }

        public static double? GetChartMinAxisValue(double? minValue, double interval, double? threshold = null)
        {
            // When the data never drops below the threshold, the axis starts at the threshold
            // instead of at the data minimum. A null minValue or threshold makes this lifted
            // comparison false.
            if (threshold is not null && minValue >= threshold)
            {
                return threshold.ToNearestLowerMultipleOfInterval(interval);
            }

            if (minValue < 0)
            {
                // A negative minimum is pushed one interval further down before rounding, which
                // leaves extra room below the lowest point.
                minValue -= interval;
            }

            return minValue.ToNearestLowerMultipleOfInterval(interval);
        }

        public static double? GetChartMaxAxisValue(double? maxValue, double interval, double? threshold = null)
        {
            // This mirrors the minimum: data that stays at or below the threshold makes the
            // threshold the top of the axis.
            if (threshold is not null && maxValue <= threshold)
            {
                return threshold.ToNearestUpperMultipleOfInterval(interval);
            }

            return maxValue.ToNearestUpperMultipleOfInterval(interval);
        }
    }
}
