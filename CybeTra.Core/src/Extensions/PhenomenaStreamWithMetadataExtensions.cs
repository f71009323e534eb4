/*
 * Produces the display name for a phenomena stream tile. It starts from the phenomena's
 * human-friendly name and overrides it for specific phenomena Ids. Some overrides add the sensor
 * depth and its display unit, which come through the unit details manager. Others pick a
 * translated label from the tile type, and for the ETc Id also from whether the growing conditions
 * store reports ETc readings. Any Id or tile type without a matching branch keeps the
 * human-friendly name. The store's nullable flags are read with .Value only inside the branches
 * that need them.
 */
using Common.Phenomena.Interfaces;
using CybeTra.Core.Common;
using CybeTra.Core.DataStores.Interfaces;
using CybeTra.Core.Models.Interfaces;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Extensions
{
    public static class PhenomenaStreamWithMetadataExtensions
    {
        public static async Task<string> ToFormattedName(this IPhenomenaStreamWithMetadata phenomenaStreamWithMetadata, IGrowingConditionsDataStore growingConditionsDataStore, ITranslateService translateService, IUnitDetailsManager unitDetailsManager)
        {
            // Computed first so that every branch that does not return early can fall back to it.
            var phenomenaName = phenomenaStreamWithMetadata.Phenomena.ToHumanFriendlyName();
            if (phenomenaStreamWithMetadata.Phenomena is not null && phenomenaStreamWithMetadata.Phenomena.Id is not null)
            {
                // Leaf wetness
                if (phenomenaStreamWithMetadata.Phenomena.Id is "ec0dbff4-417e-396e-a486-348ebdd7f26c" or //leaf wetness legacy soil xml
                    "447fbc5f-8efb-34c4-842c-5aa25bcd1678" || //Leaf Wetness Duration, legacy soil xml
                    phenomenaStreamWithMetadata.Phenomena.Id is "bd26abf9-fd85-380e-892d-a6d32bb58717" && growingConditionsDataStore.HasMultipleLeafWetnessReadings.Value) //if multiple leaf wetness readings, name them by sensor depth ex) Leaf Wetness 20cm
                {
                    // The unit comes from the stream's own Depth, while the value below comes from
                    // Metadata.Depth. A missing metadata depth therefore leaves the number blank
                    // but keeps the unit.
                    var displayUnit = await phenomenaStreamWithMetadata.Depth.Units.ToDisplayUnit(unitDetailsManager);
                    // For example, the name "Leaf Wetness", a depth of 20 and the display unit
                    // "cm" give "Leaf Wetness 20 cm".
                    return $"{phenomenaName} {phenomenaStreamWithMetadata.Metadata?.Depth?.Value} {displayUnit}";
                }
                else if (phenomenaStreamWithMetadata.Phenomena.Id is "abf4dc15-6a36-3414-9d92-935c545c9dae") //Precipitation
                {
                    // Tile types without a case break out of the switch and fall through to the
                    // plain phenomena name at the end.
                    switch (phenomenaStreamWithMetadata.TileType)
                    {
                        case TileType.RainNext24H:
                            return translateService.GetTranslatedString("Next24hRainReadingLabel");
                        case TileType.RainPast24H:
                            return translateService.GetTranslatedString("Past24hRainReadingLabel");
                        case TileType.RainDailyTomorrow:
                            return translateService.GetTranslatedString("DailyTomorrowRainReadingLabel");
                        case TileType.RainSinceDayStart:
                            return translateService.GetTranslatedString("RainSinceDayStartReadingLabel");
                        default:
                            break;
                    }
                }
                else if (phenomenaStreamWithMetadata.Phenomena.Id is "18324bba-cf1a-306f-86c7-3e8125cd73bd") // Water Balance
                {
                    switch (phenomenaStreamWithMetadata.TileType)
                    {
                        case TileType.WaterBalanceNext24H:
                            return translateService.GetTranslatedString("Next24hWaterBalanceReadingLabel");
                        case TileType.WaterBalancePast24H:
                            return translateService.GetTranslatedString("Past24hWaterBalanceReadingLabel");
                        case TileType.WaterBalanceDailyTomorrow:
                            return translateService.GetTranslatedString("DailyTomorrowWaterBalanceReadingLabel");
                        default:
                            break;
                    }
                }
                else if (phenomenaStreamWithMetadata.Phenomena.Id is "8364729a-307d-3da5-b9af-45c12eabc309") //ETc
                {
                    // For the next-24h, daily-tomorrow and daily-today tiles, the label depends on
                    // HasEtcReadings. When the store has no ETc readings the Eto label is shown
                    // under this Id. The past-24h tile always gets the Etc label.
                    switch (phenomenaStreamWithMetadata.TileType)
                    {
                        case TileType.EtNext24H:
                            if (growingConditionsDataStore.HasEtcReadings.Value)
                            {
                                return translateService.GetTranslatedString("EtcNext24hReadingLabel");
                            }
                            return translateService.GetTranslatedString("EtoNext24hReadingLabel");
                        case TileType.EtPast24H:
                            return translateService.GetTranslatedString("EtcPast24hReadingLabel");
                        case TileType.EtDailyTomorrow:
                            if (growingConditionsDataStore.HasEtcReadings.Value)
                            {
                                return translateService.GetTranslatedString("DailyTomorrowEtcReadingLabel");
                            }
                            return translateService.GetTranslatedString("DailyTomorrowEtoReadingLabel");
                        case TileType.EtDailyToday:
                            if (growingConditionsDataStore.HasEtcReadings.Value)
                            {
                                return translateService.GetTranslatedString("DailyTodayEtcReadingLabel");
                            }
                            return translateService.GetTranslatedString("DailyTodayEtoReadingLabel");
                        default:
                            break;
                    }
                }
                else if (phenomenaStreamWithMetadata.Phenomena.Id is "ce1707c8-7ca1-357c-89ff-1ddd792b5804") //eto
                {
                    // This Id returns the past-24h Eto label whatever the tile type is.
                    return translateService.GetTranslatedString("EtoPast24hReadingLabel");
                }
                else if (phenomenaStreamWithMetadata.Phenomena?.Id is "9a8a15d0-2740-3e21-98ec-9857cf94264e" or "8e403445-68ff-3148-b222-ea09ae42ade4")
                {
                    // Both Ids listed here share one translated label.
                    return translateService.GetTranslatedString("GrowingConditionsTilesConfigurationWindItemName");
                }
                else if (phenomenaStreamWithMetadata.Phenomena.Id is "35268e0f-cc7a-3650-8c9a-f38403ba806c")
                {
                    return translateService.GetTranslatedString("GrowingConditionsTilesConfigurationWindDirection");
                }
                else if (phenomenaStreamWithMetadata.Phenomena.Id is "a2616eb6-fedf-348f-beeb-329db55fb848")
                {
                    return translateService.GetTranslatedString("PhenomenaTypeDeltaT");
                }
                else if (phenomenaStreamWithMetadata.Phenomena.Id is "b634309a-8ef4-3d50-adfe-f5e16b40148d")
                {
                    return translateService.GetTranslatedString("PhenomenaTypeVapourPressureDeficit");
                }
            }
            // Reached when Phenomena or its Id is null, or when no branch matched.
            return phenomenaName;
        }
    }
}
