/*
 * Represents one display tile: its name, icon, reading text and unit, warning, primary and
 * prediction flags, and identifiers that tie it to a phenomena stream, its group and a sensor
 * depth. The tap command is assigned from outside the model.
 */
using CybeTra.Core.Common;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.GrowingConditions;
using System.Windows.Input;

namespace CybeTra.Core.Models
{
    public class TileModel : Interfaces.IPhenomenaStreamUniqueKeyAware
    {
        public string Name { get; set; }
        public string Icon { get; set; }
        public string Reading { get; set; }
        public PhenomenaType PhenomenaType { get; set; }
        public bool IsPrimary { get; set; }
        public bool IsWarning { get; set; }
        public string Unit { get; set; }
        public bool IsPrediction { get; set; }
        public string PhenomenaId { get; set; }
        public TileType TileType { get; set; }
        public string PhenomenaStreamGroupId { get; set; }
        public SensorDepth Depth { get; set; }
        /// <summary>
        /// Supplied by whoever builds the tile; the model never creates it.
        /// </summary>
        public ICommand OnTileTapCommand { get; set; }
    }
}
