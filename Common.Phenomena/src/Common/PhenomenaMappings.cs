/*
 * Holds named string constants that give each phenomenon a fixed GUID-formatted identifier, so
 * callers can refer to a phenomenon by symbol instead of by literal. The first block covers
 * environmental and agronomic quantities, and the second, after the blank line, covers device and
 * gateway readings. The class has no behaviour of its own. Its values are only ever compared as
 * strings, for example as the identifier passed to PhenomenaManager.Get, which looks it up in a
 * PhenomenaDictionary keyed by Id, Name and alias.
 */
namespace Common.Phenomena.Common
{
	/// <summary>
	/// Every member is const, so the C# compiler copies each value into any assembly that uses it.
	/// A changed value therefore takes effect in another assembly only after that assembly is
	/// rebuilt.
	/// </summary>
	public class PhenomenaMappings
	{
		/// <summary>
		/// Used as a lookup key, a value matches only a phenomenon whose Id, Name or alias is the
		/// identical string. PhenomenaDictionary uses the default case-sensitive comparer, so the
		/// same GUID written in uppercase finds nothing.
		/// </summary>
		public const string BarometricPressure = "5942441e-290d-3b17-b9f5-976ac306a9ac";
		public const string MeanSeaLevelPressure = "245a82bd-36df-33b4-a086-16346139001f";
		public const string AirTemperature = "ecaebe94-8ad8-321b-ac35-becc9c6961d3";
		public const string ApparentTemperatureInAir = "b98e7439-8443-3235-ace9-fc6f8cd1da04";
		public const string ChangeOverTimeInAirPressure = "05df1a6c-1350-353d-a18c-d864825c0a29";
		public const string CloudAreaFraction = "d7f9abd2-779c-35e1-9d58-b97383852479";
		public const string CloudCeiling = "b57482d1-5d8c-3472-9c55-a3a89b1dda77";
		public const string Etc = "8364729a-307d-3da5-b9af-45c12eabc309";
		public const string DailyLightIntegral = "d6898e61-ae05-3bfb-a35e-876614e0ab56";
		public const string DeltaT = "a2616eb6-fedf-348f-beeb-329db55fb848";
		public const string DewPointTemperature = "6743e854-a481-3427-8209-b8ab0e48aea4";
		public const string GroundHeatFlux = "f5838644-f202-3969-a5f5-8d7ad6d88400";
		public const string DurationofSunshine = "166d117d-6fb8-3b71-9451-1a2b6cf681d7";
		public const string HeatIndex = "e66aa5da-220f-3cbf-a9a5-39aec710c006";
		public const string LeafWetness = "bd26abf9-fd85-380e-892d-a6d32bb58717";
		/// <summary>
		/// The precipitation constants here, and Rain, SnowfallAmount and SnowfallRate further
		/// down, each carry their own value. A lookup with one of them returns only the phenomenon
		/// filed under that exact string, never a related one.
		/// </summary>
		public const string PrecipitationAmount = "05c9d0fd-e669-38cb-9e01-ca2bc9c0dcda";
		public const string PrecipitationRate = "7cd454d6-5765-3e0c-b796-afaba28b2562";
		public const string PrecipitationProbability = "082317cd-b91d-34ee-a201-742df7853d6f";
		public const string PrecipitationType = "cc682178-1d00-31b7-bd85-2ac9e9ad94a3";
		public const string RainProbability = "6245c51e-435e-3873-8565-7fd87eb75289";
		public const string Eto = "ce1707c8-7ca1-357c-89ff-1ddd792b5804";
		public const string RelativeHumidity = "72c9f478-c7d7-3997-b759-03fbf39a337a";
		public const string ScatteredCloudBaseHeight = "d654919b-a8e2-3090-af8c-9fbfa51f1f4b";
		public const string ElectricalConductivity = "5362fb37-6da8-318f-9b27-a6cef816e001";
		public const string SoilMoisture = "447fbc5f-8efb-34c4-842c-5aa25bcd1678";
		public const string SoilTemperature = "ec0dbff4-417e-396e-a486-348ebdd7f26c";
		public const string IrradianceAtCertainWavelength = "3fb55a7c-cf38-3cb8-9249-dd54736da0c6";
		public const string RadianceAtCertainWavelength = "8723f00f-8d66-38d7-8c0f-8f4dc64af5db";
		public const string DownwellingLongwaveRadiation = "70f618db-117d-3b69-9f80-654aa66b915b";
		public const string DownwellingPhotosyntheticlyActiveRadiation = "8dfd668a-f5b3-3415-8401-80df1e91d471";
		public const string DownwellingShortwaveRadiation = "9ef2768a-78fa-3bef-a7c6-59aeb2813f2b";
		public const string NetLatentHeat = "cd51cd15-3d9c-3ee2-8129-da4feae6fb0b";
		public const string NetSensibleHeat = "a8092047-c587-3ff0-8509-2b57b1fd23bc";
		public const string WaterRunoff = "703ab392-ac69-3a64-a93e-f7c0d2a6d81e";
		public const string SurfaceTemperature = "2d97dda0-6356-398c-8951-6d71b0bd8cf8";
		public const string UpwellingLongwaveRadiation = "1dc490b1-68f4-3f73-bc1d-f2b9219b9199";
		public const string UpwellingShortwaveRadiation = "e06fa1db-2930-361e-888d-a9fe9f697963";
		/// <summary>
		/// Keep every value distinct across both blocks. PhenomenaDictionary holds one phenomenon
		/// per key and later entries overwrite earlier ones, so two constants sharing a value would
		/// both resolve to whichever phenomenon was added last.
		/// </summary>
		public const string Rain = "abf4dc15-6a36-3414-9d92-935c545c9dae";
		public const string SnowfallAmount = "9c235270-a33d-34c2-b878-833e721426d2";
		public const string SnowfallRate = "f7cd18e6-163a-3cc3-bdb8-149cf6bc6ece";
		public const string UltravioletIndex = "e102cb03-245c-3249-9538-f431607873c4";
		public const string VisibilityInAir = "8a36eff0-0305-3148-aba7-08d915ad4b54";
		public const string WiltingPoint = "65153476-d527-3229-8466-7ab0764ff64c";
		public const string WaterBalance = "18324bba-cf1a-306f-86c7-3e8125cd73bd";
		public const string WaterPotentialEvaporationAmount = "7fd76276-9ba4-3dc4-aee9-6f0294b849d3";
		public const string WindChill = "4156ba79-86a5-33b6-8688-104ed1238e01";
		public const string WindDirection = "35268e0f-cc7a-3650-8c9a-f38403ba806c";
		public const string WindSpeed = "8e403445-68ff-3148-b222-ea09ae42ade4";
		public const string WindGust = "9a8a15d0-2740-3e21-98ec-9857cf94264e";

		/// <summary>
		/// The second block names readings about the hardware itself, such as power, processor
		/// load, versions, serial numbers and link traffic, rather than about the environment.
		/// These constants share the same identifier format and lookup path as the first block.
		/// </summary>
		public const string BatteryCurrent = "e97aaac3-3fd7-3657-acaf-ac50319be99f";
		public const string BatteryTemperature = "f9d6cbce-93d6-3650-bda8-16a2ee5bb2fa";
		public const string BatteryVoltage = "d8ee785f-c27e-3d55-b7b7-77ac9e35016e";
		public const string BoardTemperature = "53ab9a02-7b5c-3340-a666-b3667ccacc4f";
		public const string CPUTemperature = "3edb22bf-ea23-3aa6-a430-225e8ecf9443";
		public const string CPUUsage = "924e5168-bc6a-391c-b76e-d6a21710d9c2";
		public const string DaughterboardFirmware = "e91f4e85-ec4e-369a-bcdd-5e8e578e7d0e";
		public const string DaughterboardHardware = "035b9c4c-d635-340f-a8d3-bd2a5982f260";
		public const string DaughterboardSerial = "5ae9fa1b-e4e0-3f13-a076-f583010065ce";
		public const string DiskUsage = "7299df35-c907-3639-baba-d2c465aad362";
		public const string GWSoftwareVersion = "7d4b15ae-ad39-327c-b5e2-b4ad61fee85c";
		public const string GWICFirmwareVersion = "d752dfb0-af4c-33db-8665-4b1c935ac2eb";
		public const string GWICHardwareVersion = "8d0eddb0-d1b4-38cd-9dfc-dd155c9441e3";
		public const string GWICSerialNumber = "472dfeef-d865-3a80-ac88-33be827f942f";
		public const string LANRx = "da0a24b3-1920-39cc-8198-d8ae57dff6db";
		public const string LANTx = "22f279cb-7033-309a-9a87-d7e2bcc8b5bc";
		public const string Latitude = "d01a7ff8-20c8-3510-8c2e-36d1fea61f49";
		public const string Longitude = "6cef5018-8432-3aec-b052-d741161a9fd8";
		public const string MotherboardFirmware = "4bf963c8-048e-349e-9be2-86caa2860b59";
		public const string MotherboardHardware = "130be947-01f8-369e-9e01-f2b4ca909fdf";
		public const string MotherboardSerial = "4b7136fb-7fc9-31e8-8e41-32c13130ccd1";
		public const string ProtocolVersion = "d33ed17c-486c-3fac-8e73-1089422e2678";
		public const string RAMUsage = "3ff0b1e1-4788-3b8b-81f6-b2ee4034ccc4";
		public const string RSSI = "2f008680-3d24-3a15-a976-e668dcc68baf";
		public const string SensorNodeModelNumber = "dd933b3b-405c-3f2c-9d7d-8214ed6e54eb";
		public const string SolarCurrent = "48d86aef-329b-367c-a43a-0d074938801e";
		public const string SystemStateRegister = "d3ffce63-5034-37e4-b258-4426d33e3729";
		public const string Uptime = "7cb77708-77db-34dd-b100-0ab9c8ffa356";
		/// <summary>
		/// VPD sits among the device constants, although the rest of this block concerns hardware
		/// state. Its position in the class has no effect, since each constant is used only by its
		/// value.
		/// </summary>
		public const string VPD = "b634309a-8ef4-3d50-adfe-f5e16b40148d";
		public const string WiFiRx = "4ff5c1f5-9167-3d5c-aab9-94dbcbf35b8e";
		public const string WiFiTx = "950cc27d-f733-32fb-ac6e-59560209af56";
		public const string WWANRx = "6cff9be9-fcab-3fbd-ae32-265139db4570";
		public const string WWANSignalStrength = "d53fbd81-9df1-3060-bc9f-4bbfcf2a5e2c";
		public const string WWANTx = "878bc7ac-82df-3d0e-b478-cb178b790d19";
	}
}
