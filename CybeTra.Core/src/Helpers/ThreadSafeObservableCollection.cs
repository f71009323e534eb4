/*
 * An ObservableCollection whose async methods apply each change one at a time through a
 * single-slot semaphore, so each change and its notifications run while the semaphore is held.
 * Only these async methods are serialized; the inherited synchronous members do not take the
 * semaphore.
 */
using System.Collections.ObjectModel;

namespace CybeTra.Core.Helpers
{
    public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
    {
        private readonly SemaphoreSlim operationSemaphoreSlim = new SemaphoreSlim(1);
        public async Task ClearAsync()
        {
            await SafeOperation(() => Clear());
        }
        public async Task InsertAsync(int index, T item)
        {
            await SafeOperation(() => Insert(index, item));
        }

        public async Task RemoveAsync(T item)
        {
            await SafeOperation(() => Remove(item));
        }

        public async Task MoveAsync(int fromIndex, int toIndex)
        {
            // Negative or equal indexes return before waiting; the upper bound is checked inside
            // the lock because Count may change while waiting.
            if (fromIndex < 0 || toIndex < 0 || fromIndex == toIndex) return;
            await SafeOperation(() =>
            {
                if (fromIndex >= Count || toIndex >= Count) return;
                Move(fromIndex, toIndex);
            });
        }

        public async Task AddAsync(T item)
        {
            await SafeOperation(() => Add(item));
        }

        private async Task SafeOperation(Action operationAction)
        {
            try
            {
                await operationSemaphoreSlim.WaitAsync();
                operationAction();
            }
            finally
            {
                // Release sits in finally so a throwing operation, such as Insert with a bad
                // index, doesn't leave the semaphore held and block later calls.
                operationSemaphoreSlim.Release();
            }
        }
    }
}
