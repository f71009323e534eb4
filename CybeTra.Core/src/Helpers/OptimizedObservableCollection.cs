/*
 * Batches ObservableCollection notifications for bulk edits. A depth counter lets scopes nest, the
 * two overrides swallow events while it is positive, and disposing the outermost scope raises one
 * summary. Every scope that is opened must be disposed, or events stay suppressed.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace CybeTra.Core.Helpers
{
    /// <summary>
    /// Inside a BeginMassUpdate scope changes raise no events; closing the outermost scope raises
    /// one Reset if anything changed.
    /// </summary>
    public class OptimizedObservableCollection<T> : ObservableCollection<T>, IOptimizedObservableCollection<T>
    {
        private int massUpdateDepth;
        private bool changedDuringMassUpdate;

        public IDisposable BeginMassUpdate()
        {
            // The depth rises before the scope is returned, so each nested call needs its own
            // Dispose to bring it back to zero.
            massUpdateDepth++;
            return new MassUpdateScope(this);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (massUpdateDepth > 0)
            {
                // Only the fact of a change is kept, not the individual adds and removes, which is
                // why the end raises Reset.
                changedDuringMassUpdate = true;
                return;
            }

            base.OnCollectionChanged(e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (massUpdateDepth > 0)
            {
                return;
            }

            base.OnPropertyChanged(e);
        }

        private void EndMassUpdate()
        {
            // Pre-decrement: with two nested scopes, the first Dispose leaves depth 1 and returns,
            // and only the second reaches 0.
            if (--massUpdateDepth > 0 || !changedDuringMassUpdate)
            {
                return;
            }

            changedDuringMassUpdate = false;
            // Count and Item[] are raised here because OnPropertyChanged dropped them during the
            // scope.
            base.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            base.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            base.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private sealed class MassUpdateScope : IDisposable
        {
            private OptimizedObservableCollection<T> collection;

            public MassUpdateScope(OptimizedObservableCollection<T> collection)
            {
                this.collection = collection;
            }

            public void Dispose()
            {
                collection?.EndMassUpdate();
                // Clearing the reference makes a second Dispose a no-op, so the depth is never
                // decremented twice.
                collection = null;
            }
        }
    }
}
