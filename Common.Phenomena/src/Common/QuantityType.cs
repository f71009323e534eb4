namespace Common.Phenomena.Common
{
	/// <summary>
	/// The quantity kinds that Constants.UnitMappings.DefaultUnits names. UnitsNet 5 no longer has
	/// its QuantityType enum, so the members used here are kept beside the constants.
	/// </summary>
	public enum QuantityType
	{
		Undefined,
		Angle,
		AreaDensity,
		Irradiance,
		Length,
		Pressure,
		Ratio,
		Speed,
		Temperature
	}
}
