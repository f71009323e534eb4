/*
 * List of phenomena streams that also carries cache and emptiness flags.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CybeTra.Core.Models.API.ResponseData.PhenomenaStream
{
	public class PhenomenaStreams : List<PhenomenaStream>, ICacheable, Models.Interfaces.IEmpty
	{
		/// <summary>
		/// Defaults to true and is kept out of JSON.
		/// </summary>
		[JsonIgnore]
		public bool Cached { get; set; } = true;

		public PhenomenaStreams()
		{
		}

		public PhenomenaStreams(IEnumerable<PhenomenaStream> phenomenaStreams)
			: base(phenomenaStreams)
		{
		}

		/// <summary>
		/// Builds a fresh instance on each access, with IsEmpty set. A list built from zero streams
		/// keeps IsEmpty false.
		/// </summary>
		public static PhenomenaStreams Empty => new PhenomenaStreams { IsEmpty = true };

		public bool IsEmpty { get; set; }
	}
}
