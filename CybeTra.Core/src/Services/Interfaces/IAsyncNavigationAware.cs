/*
 * Lets a page model run awaitable work after navigation; it takes the Prism navigation parameters
 * and returns a Task.
 */
using System.Threading.Tasks;

using Prism.Navigation;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IAsyncNavigationAware
    {
        Task OnNavigatedToAsync(INavigationParameters parameters);
    }
}
