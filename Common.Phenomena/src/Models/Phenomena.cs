/*
 * Describes one phenomenon, with its name, aliases, allowed units and measurement type, and
 * defines equality between two instances by Id alone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Common.Phenomena.Interfaces;

namespace Common.Phenomena.Models
{
	[DebuggerDisplay("{" + nameof(DebuggerDisplay) + ",nq}")]
	public class Phenomena : IPhenomena, IEquatable<Phenomena>
	{
		/// <inheritdoc />
		public IEnumerable<string> Aliases { get; set; }

		/// <inheritdoc />
		public string Description { get; set; }

		/// <inheritdoc />
		public string Id { get; set; }

		/// <inheritdoc />
		public string Name { get; set; }

		/// <inheritdoc />
		public List<string> ValidUnitsOfMeasure { get; set; }

		/// <inheritdoc />
		public string MeasurementType { get; set; }


		private string DebuggerDisplay =>
			$"{Name} | {Id}";

		/// <summary>
		/// Two instances with the same Id are equal even if their names, aliases or units differ.
		/// The reference check returns early when both refer to the same object.
		/// </summary>
		public bool Equals(Phenomena other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return Id == other?.Id;
		}
	}
}
