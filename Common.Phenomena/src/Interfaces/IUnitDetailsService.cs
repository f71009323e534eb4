/*
 * Declares async reads of all UnitDetails, as a read-only collection or as a
 * UnitDetailsDictionary.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Phenomena.Models;

namespace Common.Phenomena.Interfaces
{
	public interface IUnitDetailsService
	{
		Task<IReadOnlyCollection<UnitDetails>> GetAll();

		Task<UnitDetailsDictionary> GetDictionary();
	}
}
