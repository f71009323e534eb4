using System.Globalization;
using CybeTra.Converters;
using CybeTra.Core.Common;
using CybeTra.Core.Models.StandardOperatingProcedures;
using CybeTra.DataTemplateSelectors;
using CybeTra.Resources;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Xunit;

namespace CybeTra.Tests;

// The converters the screens' rules rest on, with the app's own style resources loaded as App.xaml
// merges them (their fallbacks read the colour dictionary through ResourceDictionaries).
public class ConvertersTests
{
    [Fact]
    public void Converters_follow_the_rules_the_screens_rest_on()
    {
        if (Application.Current is null)
        {
            new Application().Resources.MergedDictionaries.Add(new StylesResources());
        }

        var resources = Application.Current!.Resources;
        var culture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = culture;

        // Threshold colours: cold and hot days take their colours, other days none; a warning
        // reading takes the warning text colour.
        var extremeColor = new ExtremeTemperatureColorConverter { ColdTemperatureColor = Colors.Blue, HotTemperatureColor = Colors.Red };
        Assert.Equal(Colors.Blue, extremeColor.Convert(ExtremeTemperatures.Cold, typeof(Color), null, culture));
        Assert.Equal(Colors.Red, extremeColor.Convert(ExtremeTemperatures.Hot, typeof(Color), null, culture));
        Assert.Equal(Colors.Transparent, extremeColor.Convert(ExtremeTemperatures.Unknown, typeof(Color), null, culture));
        var streamTextColor = (IValueConverter)resources["PhenomenaStreamTextColorConverter"];
        Assert.Equal(resources["PhenomenaStreamWarningTextColor"], streamTextColor.Convert(true, typeof(Color), null, culture));
        Assert.Equal(resources["PhenomenaStreamTextColor"], streamTextColor.Convert(false, typeof(Color), null, culture));

        // Wind direction: the arrow points where the wind blows to.
        var rotation = new WindDirectionDegreeAngleToArrowRotationConverter();
        Assert.Equal(180d, rotation.Convert(0d, typeof(double), null, culture));
        Assert.Equal(270d, rotation.Convert(90d, typeof(double), null, culture));
        Assert.Equal(45d, rotation.Convert(225d, typeof(double), null, culture));

        // SOP colours and hours: a CSS colour is parsed (alpha last), a missing one takes the third
        // series colour; negative hours are hidden.
        var sopColor = new StandardOperatingProceduresColorConverter();
        Assert.Equal(Color.FromRgba(0x11, 0x22, 0x33, 0x80), sopColor.Convert("#11223380", typeof(Color), null, culture));
        Assert.Equal(Color.FromRgb(0x5D, 0x5E, 0x6F), sopColor.Convert("#5D5E6F", typeof(Color), null, culture));
        Assert.Equal(resources["MultipleSeriesChartThirdSeriesColor"], sopColor.Convert(null, typeof(Color), null, culture));
        var sopHours = new StandardOperatingProceduresHoursConverter();
        Assert.Equal(5d, sopHours.Convert(5d, typeof(string), null, culture));
        Assert.Equal(0d, sopHours.Convert(0d, typeof(string), null, culture));
        Assert.Equal(string.Empty, sopHours.Convert(-1d, typeof(string), null, culture));

        // SOP grid: the Total column, broken days and empty days take their own templates.
        var selector = new StandardOperatingProceduresTemplateSelector
        {
            DefaultItemTemplate = new DataTemplate(),
            EmptyItemTemplate = new DataTemplate(),
            BrokenItemTemplate = new DataTemplate(),
            TotalItemTemplate = new DataTemplate(),
        };
        Assert.Same(selector.TotalItemTemplate, selector.SelectTemplate(new NextSevenDaysDetailItem { ItemType = StandardOperatingProceduresItemType.Total, Hours = 12 }, null));
        Assert.Same(selector.BrokenItemTemplate, selector.SelectTemplate(new NextSevenDaysDetailItem { DayHasErrorData = true }, null));
        Assert.Same(selector.EmptyItemTemplate, selector.SelectTemplate(new NextSevenDaysDetailItem { Hours = -1 }, null));
        Assert.Same(selector.DefaultItemTemplate, selector.SelectTemplate(new NextSevenDaysDetailItem { Hours = -1, BackgroundColor = "#00FF00" }, null));
        Assert.Same(selector.DefaultItemTemplate, selector.SelectTemplate(new NextSevenDaysDetailItem { Hours = 3 }, null));

        // Water balance label: the display format (two places) with a plus on gains only.
        var waterBalance = new WaterBalanceLabelConverter();
        Assert.Equal("+3.50", waterBalance.Convert(3.5, typeof(string), null, culture));
        Assert.Equal("-1.25", waterBalance.Convert(-1.25, typeof(string), null, culture));
        Assert.Equal("0.00", waterBalance.Convert(0, typeof(string), null, culture));
        Assert.Equal("n/a", waterBalance.Convert("n/a", typeof(string), null, culture));
    }
}
