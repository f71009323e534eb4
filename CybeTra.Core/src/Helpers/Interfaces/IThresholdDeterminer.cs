/*
 * Produces a ThresholdParam asynchronously, taking no input from the caller.
 */
using System.Threading.Tasks;
using CybeTra.Core.Models;

namespace CybeTra.Core.Helpers.Interfaces
{
    public interface IThresholdDeterminer
    {
        Task<ThresholdParam> GetThresholds();
    }
}
