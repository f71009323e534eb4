using System.Collections.Generic;

namespace Common.Phenomena.Interfaces
{
	/// <summary>
	/// A phenomenon as the phenomena service loads it.
	/// </summary>
	public interface IPhenomena
	{
		IEnumerable<string> Aliases { get; set; }

		string Description { get; set; }

		string Id { get; set; }

		string Name { get; set; }

		List<string> ValidUnitsOfMeasure { get; set; }

		string MeasurementType { get; set; }
	}
}
