/*
 * A message exposing the TextStyle it is rendered with.
 */
using CybeTra.Core.Common;

namespace CybeTra.Core.Models.Interfaces
{
    public interface IStyledMessage
    {
        TextStyle TextStyle { get; }
    }
}
