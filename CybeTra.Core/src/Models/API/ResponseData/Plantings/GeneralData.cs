/*
 * A named data point with local and UTC times, a value held as both double and decimal, and a
 * nested list of the same type, so entries can contain further entries.
 */
using System;
using System.Collections.Generic;

namespace CybeTra.Core.Models.API.ResponseData.Plantings
{
    public class GeneralData : BaseFarmApiResponse
    {
        public string Email { get; set; }

        public List<GeneralData> GeneralDataResult { get; set; }

        public int? Id { get; set; }

        public DateTime? LocalTime { get; set; }

        public string Name { get; set; }

        public string Unit { get; set; }

        public string Url { get; set; }

        public DateTime? UtcTime { get; set; }

        public double? Value { get; set; }

        public decimal? ValueDecimal { get; set; }
    }
}
