/*
 * Declares async lookups of UnitDetails, one by identifier or all at once, with no cancellation
 * token.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Phenomena.Models;

namespace Common.Phenomena.Interfaces
{
	public interface IUnitDetailsManager
	{
		Task<UnitDetails> Get(String identifier);

		Task<IReadOnlyCollection<UnitDetails>> GetAll();
	}
}
