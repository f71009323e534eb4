/*
 * List of the latest readings for each stream, with Cached defaulting to true and kept out of
 * JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CybeTra.Core.Models.API.ResponseData.PhenomenaStream
{
	public class PhenomenaStreamsLatestReadings : List<PhenomenaStreamLatestReadings>, ICacheable, Models.Interfaces.IEmpty
	{
        [JsonIgnore]
        public bool Cached { get; set; } = true;

        public PhenomenaStreamsLatestReadings()
		{
		}

		public PhenomenaStreamsLatestReadings(IEnumerable<PhenomenaStreamLatestReadings> phenomenaStreamLatestReadings)
			: base(phenomenaStreamLatestReadings)
		{
		}

		/// <summary>
		/// Builds a new instance on each access, with IsEmpty set. A list that merely has zero
		/// items leaves IsEmpty false, so the flag and Count can differ.
		/// </summary>
		public static PhenomenaStreamsLatestReadings Empty => new PhenomenaStreamsLatestReadings { IsEmpty = true };

		public bool IsEmpty { get; set; }
	}
}
