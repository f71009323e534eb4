/*
 * Declares async lookups of Models.Phenomena, one by identifier or all at once; both tokens
 * default to one that can never be cancelled.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Phenomena.Interfaces
{
	public interface IPhenomenaManager
	{
		Task<Models.Phenomena> Get(String identifier, CancellationToken cancellationToken = new CancellationToken());

		Task<IReadOnlyCollection<Models.Phenomena>> GetAll(CancellationToken cancellationToken = new CancellationToken());
	}
}
