/*
 * Refit GET of the expanded place hierarchy in APP style, returned as a list of Organisation
 * records.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;
using CybeTra.Core.Models.API.ResponseData.Organisation;

namespace CybeTra.Core.Services.Interfaces
{
    public interface ISiteService
    {
        [Get("/api/v1/place_hierarchies/expanded?style=APP")]
        Task<List<Organisation>> RetrieveSites();
    }
}
