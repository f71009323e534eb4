/*
 * Builds one lookup that finds the same phenomenon by its Id, its Name or any of its aliases,
 * replacing all earlier contents on each call.
 */
using System;
using System.Collections.Generic;

namespace Common.Phenomena.Models
{
	public class PhenomenaDictionary : Dictionary<string, Phenomena>
	{
		public void Populate(IReadOnlyCollection<Phenomena> phenomenaCollection)
		{
			Clear();

			foreach (var phenomena in phenomenaCollection)
			{
				if (phenomena == null)
				{
					continue;
				}

				if (!String.IsNullOrWhiteSpace(phenomena.Id))
				{
					// The indexer overwrites rather than throwing on a repeated key. If phenomenon
					// B's alias equals phenomenon A's Name, that key ends up pointing to whichever
					// of the two came later.
					this[phenomena.Id] = phenomena;
				}

				if (!String.IsNullOrWhiteSpace(phenomena.Name))
				{
					this[phenomena.Name] = phenomena;
				}

				if (phenomena.Aliases == null)
				{
					continue;
				}

				foreach (var alias in phenomena.Aliases)
				{
					if (!String.IsNullOrWhiteSpace(alias))
					{
						this[alias] = phenomena;
					}
				}
			}
		}
	}
}
