/*
 * Holds one part of a reading: the raw stream reading, its normalised phenomena, and the formatted
 * value and unit text shown for it.
 */
using Common.Phenomena.Interfaces;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;

namespace CybeTra.Core.Models.GrowingConditions
{
    public class GrowingConditionsSubreading
    {
        public IPhenomena NormalisedPhenomena { get; set; }
        public PhenomenaStreamReading Reading { get; set; }
        public string DisplayFormat { get; set; }

        public string ReadingValue { get; set; }
        public string ReadingUnits { get; set; }
    }
}
