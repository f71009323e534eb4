/*
 * Three overloads share one name and run an action on the main thread.
 */
using System;
using System.Threading.Tasks;

namespace CybeTra.Core.Services.Interfaces
{
    public interface ICustomDeviceService
    {
        Task BeginInvokeOnMainThreadAsync(Func<Task> action);
        /// <summary>
        /// This Action overload returns void, so callers cannot await it or observe its exceptions.
        /// </summary>
        void BeginInvokeOnMainThreadAsync(Action action);
        Task<TResult> BeginInvokeOnMainThreadAsync<TResult>(Func<Task<TResult>> action);
    }
}
