/*
 * Lists the phenomena kinds with explicit values, so default(PhenomenaType) is NotSpecified and
 * adding members does not renumber existing ones.
 */
namespace CybeTra.Core.Models.GrowingConditions
{
    public enum PhenomenaType
    {
        NotSpecified = 0,
        BarometricPressure = 1,
        DeltaT = 2,
        LeafWetness = 3,
        Rain = 4,
        RelativeHumidity = 5,
        Temperature = 6,
        Wind = 7,
        Wind180Days = 8,
        SoilMoisture = 9,
        SoilTemp = 10,
        Eto = 11,
        Etc = 12,
        GrowthStage = 13,
        WaterBalance = 14,
        VapourPressureDeficit = 15,
        WindDirection = 16,
        SolarIrradiance = 17
    }
}
