namespace Common.Units.CustomUnits.Enums
{
	/// <summary>
	/// Light units that UnitsNet has no quantity for (Constants.UnitMappings.UnitNameTypeMappings).
	/// </summary>
	public enum LightIntensityUnit
	{
		MicromolPerSquareMeterPerSecond,
		MolesPerSquareMeterPerDay
	}

	/// <summary>
	/// Leaf wetness scale that UnitsNet has no quantity for.
	/// </summary>
	public enum WetnessScaleUnit
	{
		DavisWetnessScale
	}
}
