/*
 * A popup view model exposing an asynchronous command that closes it.
 */
using CybeTra.Core.Commands;

namespace CybeTra.Core.Models.Charts.Interfaces
{
    public interface IPopupViewModel
    {
        DelegateAsyncCommand ClosePopupCommand { get; }
    }
}
