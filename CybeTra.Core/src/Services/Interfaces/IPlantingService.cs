/*
 * Refit contract that puts plantingId into the growth_stages route and returns the planting's
 * growth stages as a list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;
using CybeTra.Core.Models.API.ResponseData.Plantings;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IPlantingService
    {
        [Get("/api/v1/plantings/{plantingId}/growth_stages")]
        Task<List<GrowthStage>> RetrievePlantingGrowthStages(string plantingId);
    }
}
