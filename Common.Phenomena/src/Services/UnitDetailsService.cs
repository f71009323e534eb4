/*
 * Supplies the built-in unit catalogue, parsed from an embedded JSON array on first request and
 * cached in a UnitDetailsDictionary keyed by unit text. GetAll builds on GetDictionary, so both
 * share the one cached instance. Because the service is registered as a singleton, that cache
 * lasts for the container's lifetime.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Common.Phenomena.Interfaces;
using Common.Phenomena.Models;

namespace Common.Phenomena.Services
{
	public class UnitDetailsService : IUnitDetailsService
	{
		/// <summary>
		/// Null until the first GetDictionary call. After that, every call returns this same
		/// mutable instance, so a change any caller makes to it is seen by all.
		/// </summary>
		private UnitDetailsDictionary unitDetailsDictionary;

		/// <summary>
		/// Property names must keep matching UnitDetails exactly. System.Text.Json matches names
		/// case-sensitively by default, and an unmatched property leaves its field at the default
		/// value instead of failing.
		/// </summary>
		private const string UnitMappingsJsonFile = @"[
  {
    ""Unit"": ""degF"",
    ""Description"": ""Temperature in Fahrenheit"",
    ""DisplayUnit"": ""°F"",
    ""IsConvertible"":  true
  },
  {
    ""Unit"": ""degC"",
    ""Description"": ""Temperature in Celsius"",
    ""DisplayUnit"": ""°C"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""hPa"",
    ""Description"": ""Pressure in hectopascal"",
    ""DisplayUnit"": ""hPa"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""inHg"",
    ""Description"": ""Pressure in inches of mercury"",
    ""DisplayUnit"": ""inHg"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""m"",
    ""Description"": ""Length in meters"",
    ""DisplayUnit"": ""m"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""cm"",
    ""Description"": ""Length in centimeters"",
    ""DisplayUnit"": ""cm"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""mm"",
    ""Description"": ""Length in millimeters"",
    ""DisplayUnit"": ""mm"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""in"",
    ""Description"": ""Length in inches"",
    ""DisplayUnit"": ""in"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""kg m-2"",
    ""Description"": ""Kilograms per square meter"",
    ""DisplayUnit"": ""kg/m²"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""mm h-1"",
    ""Description"": ""Rate in millimetre per hour"",
    ""DisplayUnit"": ""mm/h"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""%"",
    ""Description"": ""Ratio in percentage"",
    ""DisplayUnit"": ""%"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""umol m-2 s-1"",
    ""Description"": ""Micromoles per square meter per second"",
    ""DisplayUnit"": ""μmol/m²/s"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""W m-2"",
    ""Description"": ""Watts per square meter"",
    ""DisplayUnit"": ""W/m²"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""mol m-2 d-1"",
    ""Description"": ""Moles per square meter per day"",
    ""DisplayUnit"": ""mol/m²/day"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""d"",
    ""Description"": ""Days"",
    ""DisplayUnit"": ""d"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""h"",
    ""Description"": ""Hours"",
    ""DisplayUnit"": ""h"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""min"",
    ""Description"": ""Minutes"",
    ""DisplayUnit"": ""min"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""s"",
    ""Description"": ""Seconds"",
    ""DisplayUnit"": ""s"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""degree"",
    ""Description"": ""Degrees"",
    ""DisplayUnit"": ""°"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""km h-1"",
    ""Description"": ""Speed in kilometers per hour"",
    ""DisplayUnit"": ""kph"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""mi h-1"",
    ""Description"": ""Speed in miles per hour"",
    ""DisplayUnit"": ""mph"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""kPa"",
    ""Description"": ""Kilopascal"",
    ""DisplayUnit"": ""kPa"",
    ""IsConvertible"": true
  },
  {
    ""Unit"": ""davis wetness scale"",
    ""Description"": ""Davis Wetness Scale"",
    ""DisplayUnit"": """",
    ""IsConvertible"": false
  }
]";

		public async Task<IReadOnlyCollection<UnitDetails>> GetAll()
		{
			var dictionary = await GetDictionary();

			// Each object is keyed only by its Unit, so it appears once among the values. Distinct
			// uses reference equality, since UnitDetails has no equality override, so it removes
			// nothing here and all 23 catalogue entries come back in dictionary order.
			return dictionary.Values.Distinct().ToArray();
		}

		public Task<UnitDetailsDictionary> GetDictionary()
		{
			// No lock guards this check, so two first calls running at once may each parse and
			// build their own dictionary. The last assignment is kept, and both results hold the
			// same entries.
			if (unitDetailsDictionary != null)
			{
				return Task.FromResult(unitDetailsDictionary);
			}

			// Deserializing to the read-only interface lets System.Text.Json produce a list. A
			// malformed catalogue would throw JsonException here on first use.
			var unitDetailsCollection = JsonSerializer.Deserialize<IReadOnlyCollection<UnitDetails>>(UnitMappingsJsonFile);

			// The field is assigned only after Populate runs, so a concurrent caller never sees
			// an empty or partly filled dictionary.
			var dictionary = new UnitDetailsDictionary();

			dictionary.Populate(unitDetailsCollection);

			unitDetailsDictionary = dictionary;

			return Task.FromResult(dictionary);
		}
	}
}
