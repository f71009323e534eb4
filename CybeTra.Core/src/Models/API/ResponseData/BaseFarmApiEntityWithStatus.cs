/*
 * Bindable base for API entities that exposes the nullable StatusId as a FarmEntityStatus, which
 * Newtonsoft does not serialize.
 */
using Newtonsoft.Json;
using Prism.Mvvm;
using CybeTra.Core.Common;
using CybeTra.Core.Models.API.ResponseData.Interfaces;

namespace CybeTra.Core.Models.API.ResponseData
{
    public class BaseFarmApiEntityWithStatus : BindableBase, IFarmApiEntityWithStatus
    {
        /// <summary>
        /// Gives Unknown only when StatusId is null, because Enum.TryParse accepts any numeric
        /// string, including values the enum does not define.
        /// </summary>
        [JsonIgnore]
        public FarmEntityStatus Status => StatusId != null && Enum.TryParse(StatusId.Value.ToString(), out FarmEntityStatus enumValue) ? enumValue : FarmEntityStatus.Unknown;

        public int? StatusId { get; set; }
    }
}
