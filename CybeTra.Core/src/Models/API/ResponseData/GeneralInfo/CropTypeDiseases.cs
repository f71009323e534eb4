/*
 * Response carrying the list of diseases for a crop type.
 */
using System.Collections.Generic;

namespace CybeTra.Core.Models.API.ResponseData.GeneralInfo
{
    public class CropTypeDiseases : BaseFarmApiResponse
    {
        public IList<Disease> Diseases { get; set; }
    }
}
