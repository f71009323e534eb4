/*
 * An entity holding settable lists of child plantings and sites, either of which may be
 * reassigned.
 */
using System.Collections.Generic;
using CybeTra.Core.Models.API.ResponseData.Plantings;
using CybeTra.Core.Models.API.ResponseData.Sites;

namespace CybeTra.Core.Models.Interfaces
{
    public interface IHasDescendants
    {
        List<PlantingFarmStructureEntity> Plantings { get; set; }
        List<Site> Sites { get; set; }
    }
}
