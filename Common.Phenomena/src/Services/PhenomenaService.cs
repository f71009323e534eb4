/*
 * Supplies a fixed catalogue of measured phenomena (weather, soil, crop, spray-condition, risk and
 * device-telemetry quantities) parsed from a JSON array embedded as a string constant. Callers ask
 * for either the keyed PhenomenaDictionary or a flat array of its distinct values. Both routes go
 * through GetDictionary, which hands the injected cache service a factory delegate instead of
 * building the dictionary itself. When that factory runs, it deserializes the constant, fills a
 * new PhenomenaDictionary through Populate and returns it as an already-completed task. The cache
 * service, not this class, decides whether a call reuses an earlier dictionary or parses the JSON
 * again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Phenomena.Interfaces;
using Common.Phenomena.Models;

namespace Common.Phenomena.Services
{
	/// <summary>
	/// Keeps no mutable state of its own: the only field is assigned once in the constructor, and
	/// each dictionary it builds is handed straight to the cache rather than stored on the
	/// instance.
	/// </summary>
	public class PhenomenaService : IPhenomenaService
	{
		/// <summary>
		/// Every dictionary built here reaches callers through this service's GetOrFetchAsync. The
		/// field is readonly, so the same cache is used for the whole lifetime of the instance.
		/// </summary>
		private readonly IPhenomenaCacheService _phenomenaCacheService;

		/// <summary>
		/// The cache service arrives through constructor injection. It is stored exactly as passed,
		/// with no wrapping or validation.
		/// </summary>
		public PhenomenaService(IPhenomenaCacheService phenomenaCacheService)
		{
			_phenomenaCacheService = phenomenaCacheService;
		}
		/// <summary>
		/// Returns the catalogue entries as an array. The entries come from GetDictionary, so they
		/// follow the same cache and fetch path as dictionary callers. The array itself is built
		/// anew on each call, so changing its slots never alters the dictionary held by the cache.
		/// </summary>
		public async Task<IReadOnlyCollection<Models.Phenomena>> GetAll(CancellationToken cancellationToken)
		{
			// Awaits the dictionary first. Values can only be read once the cache has either
			// returned a stored dictionary or run the factory to produce one.
			var phenomenaDictionary = await GetDictionary(cancellationToken);

			// Distinct keeps one of each group of equal values, using Models.Phenomena's own
			// equality (reference equality unless that type overrides Equals). This matters if the
			// dictionary stores one entry under several keys. For example, were soil_moisture
			// keyed by its name and its ten aliases, its single object would appear eleven times
			// in Values but once in the result.
			return phenomenaDictionary.Values.Distinct().ToArray();
		}

		/// <summary>
		/// Returns the keyed dictionary through the cache. The lambda passed to GetOrFetchAsync is
		/// only a recipe, so the JSON is parsed only when the cache invokes it. The token is
		/// captured by the lambda rather than handed to the cache, which means it reaches
		/// FetchPhenomenaDictionary only on calls where the factory actually runs.
		/// </summary>
		public async Task<PhenomenaDictionary> GetDictionary(CancellationToken cancellationToken)
		{
			// Awaiting the cache's task here returns the dictionary produced by the factory or the
			// one the cache already holds. Either way, callers of GetDictionary and GetAll see the
			// same source.
			return await _phenomenaCacheService.GetOrFetchAsync(async () =>
			{
				// The inner await unwraps FetchPhenomenaDictionary's completed task, so the
				// factory's own task completes with the dictionary itself as its result.
				return await FetchPhenomenaDictionary(cancellationToken);
			});
		}

		/// <summary>
		/// Builds a brand-new dictionary from the embedded JSON each time it is called. Any reuse
		/// between calls comes from the cache, not from this method. The work is synchronous, and
		/// the result is wrapped in a task to match the Task-returning factory shape that
		/// GetDictionary gives the cache.
		/// </summary>
		private Task<PhenomenaDictionary> FetchPhenomenaDictionary(CancellationToken cancellationToken)
		{
			// Deserializes with default System.Text.Json options. Under those defaults, JSON
			// property names must match the model's property names case for case (Id, Name,
			// Description, ValidUnitsOfMeasure, MeasurementType, Aliases). Entries that omit
			// ValidUnitsOfMeasure, MeasurementType or Aliases leave those properties at whatever
			// the model initializes them to, which is null for an uninitialized reference type. An
			// explicit [], like wind_speed_of_gust's Aliases, gives an empty collection instead.
			// Malformed JSON throws JsonException here, when the factory runs.
			var phenomenaCollection = System.Text.Json.JsonSerializer.Deserialize<IReadOnlyCollection<Models.Phenomena>>(PhenomenaMappingJsonFile);
			// A fresh instance on every parse, so Populate never sees entries left over from an
			// earlier fetch.
			var phenomenaDictionary = new PhenomenaDictionary();
			// Populate receives the whole parsed collection in the order the objects appear in the
			// JSON. How names, aliases or ids become keys is determined inside
			// PhenomenaDictionary, not here.
			phenomenaDictionary.Populate(phenomenaCollection);
			// Task.FromResult yields an already-completed task. Awaiting it in GetDictionary's
			// factory therefore continues at once, with no asynchronous wait and no thread switch.
			return Task.FromResult(phenomenaDictionary);
		}

		/// <summary>
		/// Catalogue source, written as a raw string literal so the quotes inside need no escaping.
		/// Because the closing quotes sit at column zero, no leading whitespace is stripped from
		/// its lines. Every object has Id, Name and Description, and only some also carry
		/// ValidUnitsOfMeasure, MeasurementType and Aliases. MeasurementType is absolute everywhere
		/// it appears, except delta for delta_t. Unit strings such as degC or mi h-1 are stored as
		/// written and not interpreted here. Aliases are free strings: precipitation_amount_rate
		/// lists an id-formatted string, and soil_moisture lists an underscore-style name. Edits
		/// here reach callers the next time a dictionary is built.
		/// </summary>
		private const string PhenomenaMappingJsonFile =
"""
[
  {
    "Id": "5942441e-290d-3b17-b9f5-976ac306a9ac",
    "Name": "air_pressure",
    "Description": "Barometric Pressure",
    "ValidUnitsOfMeasure": [
      "hPa",
      "inHg"
    ],
    "MeasurementType": "absolute",
    "Aliases": [
      "Barometric Pressure",
      "Pressure"
    ]
  },
  {
    "Id": "bd26abf9-fd85-380e-892d-a6d32bb58717",
    "Name": "leaf_moisture_content",
    "Description": "Leaf Wetness",
    "ValidUnitsOfMeasure": [
      "%",
      "davis wetness scale"
    ],
    "MeasurementType": "absolute",
    "Aliases": [
      "Leaf Wetness"
    ]
  },
  {
    "Id": "ecaebe94-8ad8-321b-ac35-becc9c6961d3",
    "Name": "air_temperature",
    "Description": "Air Temperature",
    "ValidUnitsOfMeasure": [
      "degC",
      "degF"
    ],
    "MeasurementType": "absolute",
    "Aliases": [
      "Temperature"
    ]
  },
  {
    "Id": "abf4dc15-6a36-3414-9d92-935c545c9dae",
    "Name": "thickness_of_rainfall_amount",
    "Description": "Rain",
    "ValidUnitsOfMeasure": [
      "in",
      "mm"
    ],
    "MeasurementType": "absolute",
    "Aliases": [
      "Rain",
      "Rain (60 Min Window)"
    ]
  },
  {
    "Id": "72c9f478-c7d7-3997-b759-03fbf39a337a",
    "Name": "relative_humidity",
    "Description": "Relative Humidity",
    "ValidUnitsOfMeasure": [
      "%"
    ],
    "MeasurementType": "absolute",
    "Aliases": [
      "Relative Humidity"
    ]
  },
  {
    "Id": "447fbc5f-8efb-34c4-842c-5aa25bcd1678",
    "Name": "soil_moisture",
    "Description": "Soil Moisture Content",
    "ValidUnitsOfMeasure": [
      "%"
    ],
    "MeasurementType": "absolute",
    "Aliases": [
      "mass_content_of_water_in_soil",
      "Soil Moisture",
      "Soil Moisture 1",
      "Soil Moisture 2",
      "Soil Moisture 3",
      "Soil Moisture 4",
      "Soil Moisture 5",
      "Soil Moisture 6",
      "Soil Moisture 7",
      "Soil Moisture 8"
    ]
  },
  {
    "Id": "ec0dbff4-417e-396e-a486-348ebdd7f26c",
    "Name": "soil_temperature",
    "Description": "Soil Temperature",
    "ValidUnitsOfMeasure": [
      "degC",
      "degF"
    ],
    "MeasurementType": "absolute",
    "Aliases": [
      "Soil Temperature",
      "Soil Temperature 1",
      "Soil Temperature 2",
      "Soil Temperature 3",
      "Soil Temperature 4",
      "Soil Temperature 5",
      "Soil Temperature 6",
      "Soil Temperature 7",
      "Soil Temperature 8"
    ]
  },
  {
    "Id": "ce1707c8-7ca1-357c-89ff-1ddd792b5804",
    "Name": "reference_crop_evapotranspiration",
    "Description": "Reference Crop Evapotranspiration (alfalpha)",
    "ValidUnitsOfMeasure": [
      "in",
      "mm"
    ],
    "MeasurementType": "absolute",
    "Aliases": [
      "ETo",
      "ETo Hourly",
      "ETo Daily"
    ]
  },
  {
    "Id": "8364729a-307d-3da5-b9af-45c12eabc309",
    "Name": "crop_evapotranspiration",
    "Description": "Crop Evapotranspiration",
    "ValidUnitsOfMeasure": [
      "in",
      "mm"
    ],
    "MeasurementType": "absolute",
    "Aliases": [
      "ETc"
    ]
  },
  {
    "Id": "082317cd-b91d-34ee-a201-742df7853d6f",
    "Name": "precipitation_probability",
    "Description": "Precipitation Probability"
  },
  {
    "Id": "35268e0f-cc7a-3650-8c9a-f38403ba806c",
    "Name": "wind_from_direction",
    "Description": "Wind Direction",
    "ValidUnitsOfMeasure": [
      "degree",
      "compass"
    ],
    "MeasurementType": "absolute",
    "Aliases": [
      "Wind Direction"
    ]
  },
  {
    "Id": "8e403445-68ff-3148-b222-ea09ae42ade4",
    "Name": "wind_speed",
    "Description": "Wind Speed",
    "ValidUnitsOfMeasure": [
      "mi h-1",
      "km h-1"
    ],
    "MeasurementType": "absolute",
    "Aliases": [
      "Wind Speed"
    ]
  },
  {
    "Id": "9a8a15d0-2740-3e21-98ec-9857cf94264e",
    "Name": "wind_speed_of_gust",
    "Description": "Wind Gust",
    "ValidUnitsOfMeasure": [
      "mi h-1",
      "km h-1"
    ],
    "MeasurementType": "absolute",
    "Aliases": []
  },
  {
    "Id": "18324bba-cf1a-306f-86c7-3e8125cd73bd",
    "Name": "water_balance",
    "Description": "Water Balance",
    "ValidUnitsOfMeasure": [
      "in",
      "mm"
    ],
    "MeasurementType": "absolute",
    "Aliases": [
      "Water Balance"
    ]
  },
  {
    "Id": "245a82bd-36df-33b4-a086-16346139001f",
    "Name": "air_pressure_at_mean_sea_level",
    "Description": "Mean Sea Level Pressure"
  },
  {
    "Id": "b98e7439-8443-3235-ace9-fc6f8cd1da04",
    "Name": "apparent_air_temperature",
    "Description": "Apparent Temperature in air (aka. Feels Like)"
  },
  {
    "Id": "05df1a6c-1350-353d-a18c-d864825c0a29",
    "Name": "change_over_time_in_air_pressure",
    "Description": "Change over time (or trend) in air pressure"
  },
  {
    "Id": "d7f9abd2-779c-35e1-9d58-b97383852479",
    "Name": "cloud_area_fraction",
    "Description": "Cloud Area Fraction (aka. Cloud Cover)"
  },
  {
    "Id": "b57482d1-5d8c-3472-9c55-a3a89b1dda77",
    "Name": "cloud_base_altitude",
    "Description": "Cloud Ceiling"
  },
  {
    "Id": "d6898e61-ae05-3bfb-a35e-876614e0ab56",
    "Name": "daily_light_integral",
    "Description": "Daily Light Integral (DLI)",
    "ValidUnitsOfMeasure": [
      "mol m-2 d-1"
    ],
    "MeasurementType": "absolute",
    "Aliases": [
      "DLI"
    ]
  },
  {
    "Id": "6743e854-a481-3427-8209-b8ab0e48aea4",
    "Name": "dew_point_temperature",
    "Description": "Dew Point Temperature"
  },
  {
    "Id": "f5838644-f202-3969-a5f5-8d7ad6d88400",
    "Name": "downward_heat_flux_at_ground_level_in_soil",
    "Description": "Ground Heat Flux"
  },
  {
    "Id": "166d117d-6fb8-3b71-9451-1a2b6cf681d7",
    "Name": "duration_of_sunshine",
    "Description": "Duration of Sunshine"
  },
  {
    "Id": "e66aa5da-220f-3cbf-a9a5-39aec710c006",
    "Name": "heat_index",
    "Description": "Heat Index"
  },
  {
    "Id": "05c9d0fd-e669-38cb-9e01-ca2bc9c0dcda",
    "Name": "precipitation_amount",
    "Description": "Precipitation amount (including rain, snow, dew, frost, etc)",
    "ValidUnitsOfMeasure": [
      "kg m-2"
    ],
    "MeasurementType": "absolute"
  },
  {
    "Id": "7cd454d6-5765-3e0c-b796-afaba28b2562",
    "Name": "precipitation_amount_rate",
    "Description": "Precipitation Rate",
    "Aliases": [
      "precipitation_rate",
      "0623cecc-4f76-3c09-8ab1-47a12558bac6"
    ]
  },
  {
    "Id": "cc682178-1d00-31b7-bd85-2ac9e9ad94a3",
    "Name": "precipitation_type",
    "Description": "Precipitation type (e.g. Rain, Snow, Sleet, etc)"
  },
  {
    "Id": "61f77271-5a66-3aee-ab3d-eaaea6c3c7f2",
    "Name": "precis",
    "Description": "Text summary of forecast eg mostly sunny"
  },
  {
    "Id": "6245c51e-435e-3873-8565-7fd87eb75289",
    "Name": "rain_probability",
    "Description": "Rain Probability",
    "ValidUnitsOfMeasure": [
      "%"
    ],
    "MeasurementType": "absolute",
    "Aliases": [
      "Rain Probability"
    ]
  },
  {
    "Id": "d654919b-a8e2-3090-af8c-9fbfa51f1f4b",
    "Name": "scattered_cloud_base_altitude",
    "Description": "Scattered Cloud Base Height"
  },
  {
    "Id": "5362fb37-6da8-318f-9b27-a6cef816e001",
    "Name": "soil_electrical_conductivity",
    "Description": "Electrical Conductivity",
    "Aliases": [
      "Electrical Conductivity"
    ]
  },
  {
    "Id": "3fb55a7c-cf38-3cb8-9249-dd54736da0c6",
    "Name": "solar_irradiance_in_air",
    "Description": "Irradiance at a certain wavelength (e.g. 650nm, 810nm)"
  },
  {
    "Id": "8723f00f-8d66-38d7-8c0f-8f4dc64af5db",
    "Name": "solar_radiance_in_air",
    "Description": "Radiance at a certain wavelength (e.g. 650nm, 810nm)"
  },
  {
    "Id": "70f618db-117d-3b69-9f80-654aa66b915b",
    "Name": "surface_downwelling_longwave_flux_in_air",
    "Description": "Downwelling Longwave Radiation"
  },
  {
    "Id": "8dfd668a-f5b3-3415-8401-80df1e91d471",
    "Name": "surface_downwelling_photosynthetic_radiative_flux_in_air",
    "Description": "Downwelling Photosyntheticly Active Radiation (PAR)",
    "ValidUnitsOfMeasure": [
      "umol m-2 s-1"
    ],
    "MeasurementType": "absolute",
    "Aliases": [
      "PAR"
    ]
  },
  {
    "Id": "9ef2768a-78fa-3bef-a7c6-59aeb2813f2b",
    "Name": "surface_downwelling_shortwave_flux_in_air",
    "Description": "Downwelling Shortwave Radiation (PYR)",
    "ValidUnitsOfMeasure": [
      "W m-2"
    ],
    "MeasurementType": "absolute",
    "Aliases": [
      "PYR"
    ]
  },
  {
    "Id": "cd51cd15-3d9c-3ee2-8129-da4feae6fb0b",
    "Name": "surface_net_latent_heat_flux",
    "Description": "Net Latent Heat"
  },
  {
    "Id": "a8092047-c587-3ff0-8509-2b57b1fd23bc",
    "Name": "surface_net_sensible_heat_flux",
    "Description": "Net Sensible Heat"
  },
  {
    "Id": "703ab392-ac69-3a64-a93e-f7c0d2a6d81e",
    "Name": "surface_runoff_amount",
    "Description": "Water Runoff"
  },
  {
    "Id": "2d97dda0-6356-398c-8951-6d71b0bd8cf8",
    "Name": "surface_temperature",
    "Description": "Surface Temperature"
  },
  {
    "Id": "1dc490b1-68f4-3f73-bc1d-f2b9219b9199",
    "Name": "surface_upwelling_longwave_flux_in_air",
    "Description": "Upwelling Longwave Radiation"
  },
  {
    "Id": "e06fa1db-2930-361e-888d-a9fe9f697963",
    "Name": "surface_upwelling_shortwave_flux_in_air",
    "Description": "Upwelling Shortwave Radiation"
  },
  {
    "Id": "9c235270-a33d-34c2-b878-833e721426d2",
    "Name": "thickness_of_snowfall_amount",
    "Description": "Snowfall Amount"
  },
  {
    "Id": "f7cd18e6-163a-3cc3-bdb8-149cf6bc6ece",
    "Name": "thickness_of_snowfall_rate",
    "Description": "Snowfall Rate"
  },
  {
    "Id": "e102cb03-245c-3249-9538-f431607873c4",
    "Name": "ultraviolet_index",
    "Description": "Ultraviolet (UV) Index"
  },
  {
    "Id": "8a36eff0-0305-3148-aba7-08d915ad4b54",
    "Name": "visibility_in_air",
    "Description": "Visibility in Air"
  },
  {
    "Id": "65153476-d527-3229-8466-7ab0764ff64c",
    "Name": "volume_fraction_of_condensed_water_in_soil_at_wilting_point",
    "Description": "Wilting Point"
  },
  {
    "Id": "7fd76276-9ba4-3dc4-aee9-6f0294b849d3",
    "Name": "water_potential_evaporation_amount",
    "Description": "Water Potential Evaporation Amount"
  },
  {
    "Id": "4156ba79-86a5-33b6-8688-104ed1238e01",
    "Name": "wind_chill",
    "Description": "Wind Chill"
  },
  {
    "Id": "98c4bfda-3fe2-3843-9da3-b9f7338422c6",
    "Name": "ideal_spray_conditions",
    "Description": "Ideal Spray Conditions"
  },
  {
    "Id": "815da1b7-ffd3-34ef-bf32-a767f1c2b822",
    "Name": "ideal_spray_conditions_bapsol",
    "Description": "Ideal Spray Conditions for Bapsol"
  },
  {
    "Id": "0f2691c9-840b-3d67-8452-22bb5df344a0",
    "Name": "ideal_spray_conditions_metamitron",
    "Description": "Ideal Spray Conditions for Metamitron"
  },
  {
    "Id": "83b0c7c6-a0ef-31c9-b6be-a1879d6c7b67",
    "Name": "ideal_spray_conditions_sulphur",
    "Description": "Ideal Spray Conditions for Sulphur"
  },
  {
    "Id": "edee526d-6472-3b62-8a68-a58c7a522517",
    "Name": "ideal_spray_conditions_glufosinate",
    "Description": "Ideal Spray Conditions for Glufosinate"
  },
  {
    "Id": "1fea06e6-a19d-3c9d-b86b-1ec4437aa5b4",
    "Name": "ideal_spray_conditions_cover",
    "Description": "Ideal Spray Conditions for Cover"
  },
  {
    "Id": "7bab13ab-722c-3d56-ac3d-1ecccd825b05",
    "Name": "ideal_spray_conditions_herbicide",
    "Description": "Ideal Spray Conditions for Herbicide"
  },
  {
    "Id": "4827455a-509e-3f9d-95db-a9d35a7ced19",
    "Name": "ideal_spray_conditions_etephon_aba",
    "Description": "Ideal Spray Conditions for Etephon ABA"
  },
  {
    "Id": "d48b2c6c-7918-34a2-9bdb-dcb4a7fb36cd",
    "Name": "ideal_spray_conditions_ga_dormex_cppu",
    "Description": "Ideal Spray Conditions for GA, Dormex and CPPU"
  },
  {
    "Id": "d80e8baf-c4e6-3885-b258-04cc93db2456",
    "Name": "chemical_efficacy_bapsol",
    "Description": "Chemical Efficacy for Bapsol"
  },
  {
    "Id": "ec911026-fe0f-313c-b6d7-2a17b2a08cb5",
    "Name": "chemical_efficacy_metamitron",
    "Description": "Chemical Efficacy for Metamitron"
  },
  {
    "Id": "db2156dc-30c0-396d-87e2-8d277c76aa16",
    "Name": "risk_of_downy_mildew",
    "Description": "Risk of Downy Mildew"
  },
  {
    "Id": "13096669-dfc2-3cab-8dfb-24361d2d80e7",
    "Name": "risk_of_russet",
    "Description": "Risk of Russet"
  },
  {
    "Id": "c8747ad5-0034-3740-b4fd-38e2e12d667c",
    "Name": "risk_of_red_mite",
    "Description": "Risk of Red Mite"
  },
  {
    "Id": "8e39a946-ef91-35a4-a403-3355bd307fe8",
    "Name": "risk_of_frost",
    "Description": "Risk of Frost"
  },
  {
    "Id": "3349d90b-6478-3631-9f7f-518796f56ced",
    "Name": "risk_of_rain",
    "Description": "Risk of Rain"
  },
  {
    "Id": "0ab03b86-2584-4022-89ce-a062a21b7a60",
    "Name": "risk_of_wind",
    "Description": "Risk of Wind"
  },
  {
    "Id": "b16f83a0-f4f7-4725-ad3a-e4351f58d7f8",
    "Name": "risk_of_heat_stress",
    "Description": "Risk of Heat Stress"
  },
  {
    "Id": "b634309a-8ef4-3d50-adfe-f5e16b40148d",
    "Name": "vapour_pressure_deficit",
    "Description": "Vapour Pressure Deficit",
    "ValidUnitsOfMeasure": [
      "kPa"
    ],
    "MeasurementType": "absolute",
    "Aliases": [
      "VPD"
    ]
  },
  {
    "Id": "a2616eb6-fedf-348f-beeb-329db55fb848",
    "Name": "delta_t",
    "Description": "Delta-T",
    "ValidUnitsOfMeasure": [
      "degC",
      "degF"
    ],
    "MeasurementType": "delta"
  },
  {
    "Id": "e97aaac3-3fd7-3657-acaf-ac50319be99f",
    "Name": "battery_current",
    "Description": "Battery Current"
  },
  {
    "Id": "f9d6cbce-93d6-3650-bda8-16a2ee5bb2fa",
    "Name": "battery_temperature",
    "Description": "Battery Temperature"
  },
  {
    "Id": "d8ee785f-c27e-3d55-b7b7-77ac9e35016e",
    "Name": "battery_voltage",
    "Description": "Battery Voltage"
  },
  {
    "Id": "53ab9a02-7b5c-3340-a666-b3667ccacc4f",
    "Name": "board_temperature",
    "Description": "Board Temperature"
  },
  {
    "Id": "3edb22bf-ea23-3aa6-a430-225e8ecf9443",
    "Name": "cpu_temperature",
    "Description": "CPU Temperature"
  },
  {
    "Id": "924e5168-bc6a-391c-b76e-d6a21710d9c2",
    "Name": "cpu_usage",
    "Description": "CPU Usage"
  },
  {
    "Id": "e91f4e85-ec4e-369a-bcdd-5e8e578e7d0e",
    "Name": "daughterboard_firmware",
    "Description": "Daughterboard Firmware"
  },
  {
    "Id": "035b9c4c-d635-340f-a8d3-bd2a5982f260",
    "Name": "daughterboard_hardware",
    "Description": "Daughterboard Hardware"
  },
  {
    "Id": "5ae9fa1b-e4e0-3f13-a076-f583010065ce",
    "Name": "daughterboard_serial",
    "Description": "Daughterboard Serial"
  },
  {
    "Id": "7299df35-c907-3639-baba-d2c465aad362",
    "Name": "disk_usage",
    "Description": "Disk Usage"
  },
  {
    "Id": "7d4b15ae-ad39-327c-b5e2-b4ad61fee85c",
    "Name": "gw_software_version",
    "Description": "GW Software Version"
  },
  {
    "Id": "d752dfb0-af4c-33db-8665-4b1c935ac2eb",
    "Name": "gwic_firmware_version",
    "Description": "GWIC Firmware Version"
  },
  {
    "Id": "8d0eddb0-d1b4-38cd-9dfc-dd155c9441e3",
    "Name": "gwic_hardware_version",
    "Description": "GWIC Hardware Version"
  },
  {
    "Id": "472dfeef-d865-3a80-ac88-33be827f942f",
    "Name": "gwic_serial_number",
    "Description": "GWIC Serial Number"
  },
  {
    "Id": "da0a24b3-1920-39cc-8198-d8ae57dff6db",
    "Name": "lan_rx",
    "Description": "LAN Rx"
  },
  {
    "Id": "22f279cb-7033-309a-9a87-d7e2bcc8b5bc",
    "Name": "lan_tx",
    "Description": "LAN Tx"
  },
  {
    "Id": "d01a7ff8-20c8-3510-8c2e-36d1fea61f49",
    "Name": "latitude",
    "Description": "Latitude"
  },
  {
    "Id": "6cef5018-8432-3aec-b052-d741161a9fd8",
    "Name": "longitude",
    "Description": "Longitude"
  },
  {
    "Id": "4bf963c8-048e-349e-9be2-86caa2860b59",
    "Name": "motherboard_firmware",
    "Description": "Motherboard Firmware"
  },
  {
    "Id": "130be947-01f8-369e-9e01-f2b4ca909fdf",
    "Name": "motherboard_hardware",
    "Description": "Motherboard Hardware"
  },
  {
    "Id": "4b7136fb-7fc9-31e8-8e41-32c13130ccd1",
    "Name": "motherboard_serial",
    "Description": "Motherboard Serial"
  },
  {
    "Id": "d33ed17c-486c-3fac-8e73-1089422e2678",
    "Name": "protocol_version",
    "Description": "Protocol Version"
  },
  {
    "Id": "3ff0b1e1-4788-3b8b-81f6-b2ee4034ccc4",
    "Name": "ram_usage",
    "Description": "RAM Usage"
  },
  {
    "Id": "2f008680-3d24-3a15-a976-e668dcc68baf",
    "Name": "rssi",
    "Description": "RSSI"
  },
  {
    "Id": "dd933b3b-405c-3f2c-9d7d-8214ed6e54eb",
    "Name": "sensor_node_model_number",
    "Description": "Sensor Node Model Number"
  },
  {
    "Id": "48d86aef-329b-367c-a43a-0d074938801e",
    "Name": "solar_current",
    "Description": "Solar Current"
  },
  {
    "Id": "d3ffce63-5034-37e4-b258-4426d33e3729",
    "Name": "system_state_register",
    "Description": "System State Register"
  },
  {
    "Id": "7cb77708-77db-34dd-b100-0ab9c8ffa356",
    "Name": "uptime",
    "Description": "Uptime"
  },
  {
    "Id": "4ff5c1f5-9167-3d5c-aab9-94dbcbf35b8e",
    "Name": "wifi_rx",
    "Description": "WiFi Rx"
  },
  {
    "Id": "950cc27d-f733-32fb-ac6e-59560209af56",
    "Name": "wifi_tx",
    "Description": "WiFi Tx"
  },
  {
    "Id": "6cff9be9-fcab-3fbd-ae32-265139db4570",
    "Name": "wwan_rx",
    "Description": "WWAN Rx"
  },
  {
    "Id": "d53fbd81-9df1-3060-bc9f-4bbfcf2a5e2c",
    "Name": "wwan_signal_strength",
    "Description": "WWAN Signal Strength"
  },
  {
    "Id": "878bc7ac-82df-3d0e-b478-cb178b790d19",
    "Name": "wwan_tx",
    "Description": "WWAN Tx"
  },
  {
    "Id": "0253311a-4bb5-308b-ac35-db876156ae4f",
    "Name": "change_over_time_in_air_temperature",
    "Description": "Change over time (or trend) in temperature"
  },
  {
    "Id": "4eb66fec-0699-3923-bde6-5a3d2f94936e",
    "Name": "ultraviolet_index_raw",
    "Description": "Raw Ultraviolet Index"
  },
  {
    "Id": "abe2b3e6-6186-38a3-ba05-08d66475c641",
    "Name": "temperature_inversion",
    "Description": "Temperature Inversion"
  },
  {
    "Id": "ce8fe913-6a6d-3a05-bbfe-0117757afa54",
    "Name": "thickness_of_ice_accumulation_amount",
    "Description": "Thickness of ice accumulation"
  }
]
""";
	}
}
