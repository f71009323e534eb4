/*
 * Checks phenomenon lookups and unit-detail lookups, each built straight from its services with no
 * app or server, and checks that the US customary and metric display maps agree with the table of
 * unit types.
 */
using Common.Phenomena.Common;
using Common.Phenomena.Manager;
using Common.Phenomena.Services;
using Xunit;

namespace CybeTra.Tests;

// 001 as PrismStartup joins it: PhenomenaManager over PhenomenaService and DefaultPhenomenaCacheService,
// UnitDetailsManager over UnitDetailsService.
public class PhenomenaTests
{
    [Fact]
    public async Task Phenomenon_is_found_by_id_name_and_alias_and_unknown_ids_give_null()
    {
        // The manager is built on the service and the default cache service, so lookups here go
        // through the same path the app uses.
        var manager = new PhenomenaManager(new PhenomenaService(new DefaultPhenomenaCacheService()));

        var pressure = await manager.Get(PhenomenaMappings.BarometricPressure);
        Assert.Equal("air_pressure", pressure.Name);
        Assert.Contains("inHg", pressure.ValidUnitsOfMeasure);
        // Same rather than Equal: a lookup by id, by name or by alias must return the one
        // phenomenon instance.
        Assert.Same(pressure, await manager.Get("air_pressure"));
        Assert.Same(pressure, await manager.Get("Barometric Pressure"));

        Assert.Null(await manager.Get("no-such-phenomenon"));
        // A whitespace-only key counts as unknown and gives null; it does not throw.
        Assert.Null(await manager.Get(" "));
        var all = await manager.GetAll();
        // No two phenomena may share an Id, so a lookup by id can never match more than one.
        Assert.Equal(all.Count, all.Select(p => p.Id).Distinct().Count());
    }

    [Fact]
    public async Task Unit_details_give_the_display_unit_and_unknown_units_give_null()
    {
        var manager = new UnitDetailsManager(new UnitDetailsService());

        var degF = await manager.Get("degF");
        Assert.Equal("°F", degF.DisplayUnit);
        Assert.True(degF.IsConvertible);
        // A unit can be known and still not convertible; only an unknown unit such as furlongs
        // gives null.
        Assert.False((await manager.Get("davis wetness scale")).IsConvertible);
        Assert.Null(await manager.Get("furlongs"));
    }

    [Fact]
    public void Every_unit_in_the_display_maps_has_a_unit_type_and_both_systems_list_the_same_streams()
    {
        var us = Constants.PhenomenaUnitMappings.USCustomaryUnits;
        var metric = Constants.PhenomenaUnitMappings.MetricUnits;
        // Both maps must list the same stream keys; sorting them first means the order of each map
        // does not matter.
        Assert.Equal(us.Keys.OrderBy(k => k), metric.Keys.OrderBy(k => k));
        // Every unit named by either map needs an entry in the unit-type table; the unit name is
        // the failure message, so a failure names the unit that is missing.
        Assert.All(us.Values.Concat(metric.Values), unit => Assert.True(Constants.PhenomenaStreams.UnitMappings.UnitNameTypeMappings.ContainsKey(unit), unit));
    }
}
