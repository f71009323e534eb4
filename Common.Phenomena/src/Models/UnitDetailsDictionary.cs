/*
 * Indexes unit details by their Unit text, skipping null entries and blank units. When a Unit
 * repeats, the later entry is kept.
 */
using System;
using System.Collections.Generic;

namespace Common.Phenomena.Models
{
	public class UnitDetailsDictionary : Dictionary<string, UnitDetails>
	{
		public void Populate(IReadOnlyCollection<UnitDetails> unitDetailsCollection)
		{
			Clear();

			foreach (var unitDetails in unitDetailsCollection)
			{
				if (unitDetails == null)
				{
					continue;
				}

				if (!String.IsNullOrWhiteSpace(unitDetails.Unit))
				{
					this[unitDetails.Unit] = unitDetails;
				}
			}
		}
	}
}
