using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Phenomena.Interfaces;
using Common.Phenomena.Models;

namespace Common.Phenomena.Manager
{
	/// <summary>
	/// Resolves unit details by their Unit string through the service dictionary.
	/// </summary>
	public class UnitDetailsManager : IUnitDetailsManager
	{
		private readonly IUnitDetailsService _unitDetailsService;

		/// <summary>
		/// Create a new instance of <see cref="UnitDetailsManager"/>.
		/// </summary>
		/// <param name="unitDetailsService">
		/// An instance of <see cref="IUnitDetailsService"/> to use when performing the various functions for this manager.
		/// </param>
		public UnitDetailsManager(IUnitDetailsService unitDetailsService)
		{
			_unitDetailsService = unitDetailsService;
		}

		/// <inheritdoc />
		public async Task<UnitDetails> Get(String identifier)
		{
			// Blank identifiers return null before the dictionary is loaded.
			if (String.IsNullOrWhiteSpace(identifier))
			{
				return null;
			}

			var result = await _unitDetailsService.GetDictionary();

			// An unknown unit returns null. Casing must match the catalogue, for example "degC"
			// and not "degc".
			return result.TryGetValue(identifier, out var unitOfMeasure) ? unitOfMeasure : null;
		}

		/// <inheritdoc />
		public async Task<IReadOnlyCollection<UnitDetails>> GetAll()
		{
			return await _unitDetailsService.GetAll();
		}
	}
}
