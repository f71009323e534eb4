/*
 * Helpers for running async work on the UI thread and for turning a view model type name into a
 * page name.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;

namespace CybeTra.Core.Common
{
    public static class Utilities
    {
        public static Task BeginInvokeOnMainThreadAsync(Func<Task> action)
        {
            var tcs = new TaskCompletionSource<object>();
            // The lambda is async void, so the returned task comes from the TaskCompletionSource.
            // It completes only after the awaited action finishes and carries the action's
            // exception instead of losing it.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // A null action completes the task as soon as the main thread runs the lambda.
                    if (action != null)
                    {
                        await action();
                    }
                    tcs.SetResult(null);
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
            });
            return tcs.Task;
        }

        public static string CreatePageNameForViewModel(Type viewModelType)
        {
            // Reading Name on a null type throws NullReferenceException before any replacement
            // happens.
            return CreatePageNameForViewModel(viewModelType.Name);
        }

        public static string CreatePageNameForViewModel(string viewModelTypeName)
        {
            // Every occurrence is replaced, not only a suffix; for example
            // "ViewModelListViewModel" becomes "PageListPage".
            return viewModelTypeName.Replace("ViewModel", "Page");
        }
    }
}
