/*
 * Holds the data for a tile panel: weather station and phenomena description text, the tiles to
 * display, and the raw phenomena stream readings behind them. Both collections start empty, so
 * callers can add to them straight away.
 */
using CybeTra.Core.Common;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CybeTra.Core.Models
{
    public class TileComponentModel
    {
        public string WeatherStationName { get; set; }
        public string WeatherStationDistance { get; set; }
        public string WeatherStationTime { get; set; }
        public string PhenomenaName { get; set; }
        public string PhenomenaArea { get; set; }
        public string PhenomenaDistance { get; set; }

        /// <summary>
        /// Observable, so a bound view sees tiles as they are added or removed.
        /// </summary>
        public ObservableCollection<TileModel> TileReadings { get; set; } = new ObservableCollection<TileModel>();

        public List<PhenomenaStreamReadings> PhenomenaReadings { get; set; } = new List<PhenomenaStreamReadings>();
    }
}
