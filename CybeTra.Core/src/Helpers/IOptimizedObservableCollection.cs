using System.Collections.Generic;
using System.Collections.Specialized;

namespace CybeTra.Core.Helpers
{
    /// <summary>
    /// A list that raises collection-change events. Batch many edits inside BeginMassUpdate so they
    /// raise a single event.
    /// </summary>
    public interface IOptimizedObservableCollection<T> : IList<T>, INotifyCollectionChanged
    {
        // Begins a blocking operation that avoids multiple collection changed notifications
        // by making use of range methods such as add/remove range. There will be single
        // collection changed event once the blocking operation scope has been disposed.
        System.IDisposable BeginMassUpdate();
    }
}
