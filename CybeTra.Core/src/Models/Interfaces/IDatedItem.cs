/*
 * An item with a group name, an identifier and an optional UTC date.
 */
using System;

namespace CybeTra.Core.Models.Interfaces
{
    public interface IDatedItem : IGroupAware, IIdentifierAware
    {
        DateTime? ItemDateUtc { get; }
    }
}
