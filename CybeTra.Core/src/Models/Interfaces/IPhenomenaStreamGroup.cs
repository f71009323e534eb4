/*
 * A stream group with a settable id, name, time zone string, weather-station flag and list of
 * plantings.
 */
using System.Collections.Generic;
using CybeTra.Core.Models.API.ResponseData.Plantings;

namespace CybeTra.Core.Models.Interfaces
{
    public interface IPhenomenaStreamGroup
    {
        string Id { get; set; }
        string Name { get; set; }
        string TimeZone { get; set; }
        bool IsWeatherStation { get; set; }
        List<PlantingFarmStructureEntity> Plantings { get; set; }
    }
}
