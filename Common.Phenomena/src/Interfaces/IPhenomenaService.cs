/*
 * Declares async reads of every phenomenon, as a read-only collection or as a PhenomenaDictionary;
 * each call requires a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Common.Phenomena.Models;

namespace Common.Phenomena.Interfaces
{
	public interface IPhenomenaService
	{
		Task<IReadOnlyCollection<Models.Phenomena>> GetAll(CancellationToken cancellationToken);

		Task<PhenomenaDictionary> GetDictionary(CancellationToken cancellationToken);
	}
}
