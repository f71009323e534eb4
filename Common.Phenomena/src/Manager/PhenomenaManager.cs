using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Common.Phenomena.Interfaces;
using Common.Phenomena.Models;

namespace Common.Phenomena.Manager
{
	/// <summary>
	/// Resolves phenomena by any key the service dictionary holds: Id, Name or alias.
	/// </summary>
	public class PhenomenaManager : IPhenomenaManager
	{
		private readonly IPhenomenaService _phenomenaService;

		/// <summary>
		/// Create a new instance of <see cref="PhenomenaManager"/>.
		/// </summary>
		/// <param name="phenomenaService">
		/// An instance of <see cref="IPhenomenaService"/> to use when performing the various functions for this manager.
		/// </param>
		public PhenomenaManager(IPhenomenaService phenomenaService)
		{
			_phenomenaService = phenomenaService;
		}

		/// <inheritdoc />
		public async Task<Models.Phenomena> Get(String identifier, CancellationToken cancellationToken = new CancellationToken())
		{
			// Blank identifiers return null without touching the service, so no lookup or load
			// happens for them.
			if (String.IsNullOrWhiteSpace(identifier))
			{
				return null;
			}

			var result = await _phenomenaService.GetDictionary(cancellationToken);

			// Missing keys yield null rather than throwing; matching is exact and case-sensitive.
			return result.TryGetValue(identifier, out var phenomena) ? phenomena : null;
		}

		/// <inheritdoc />
		public async Task<IReadOnlyCollection<Models.Phenomena>> GetAll(CancellationToken cancellationToken = new CancellationToken())
		{
			// Passes the token through; the collection returned is whatever the service produces,
			// without deduplication here.
			return await _phenomenaService.GetAll(cancellationToken);
		}
	}
}
