/*
 * Runs delegates on the main thread: when the caller is already on it, the delegate runs at once
 * and its own task is returned; otherwise MAUI's MainThread queues it.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Services
{
    public class CustomDeviceService: ICustomDeviceService
    {
        #region Public methods

        /// <inheritdoc />
        public Task BeginInvokeOnMainThreadAsync(Func<Task> action)
        {
            if (action is null)
            {
                // A null action gives a null Task rather than a completed one.
                return null;
            }

            return MainThread.IsMainThread
                ? action()
                : MainThread.InvokeOnMainThreadAsync(action);
        }

        /// <inheritdoc />
        public void BeginInvokeOnMainThreadAsync(Action action)
        {
            if (action is null)
            {
                return;
            }

            // This overload returns nothing to await: off the main thread the action is only
            // queued, and the call returns before it runs.
            if (MainThread.IsMainThread)
            {
                action();
            }
            else
            {
                MainThread.BeginInvokeOnMainThread(action);
            }
        }

        /// <inheritdoc />
        public Task<TResult> BeginInvokeOnMainThreadAsync<TResult>(Func<Task<TResult>> action)
        {
            if (action is null)
            {
                return null;
            }

            return MainThread.IsMainThread
                ? action()
                : MainThread.InvokeOnMainThreadAsync(action);
        }

        #endregion
    }
}
