/*
 * Pushes a popup page by its name and pops one off.
 */
using System.Threading.Tasks;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IPopupNavigationService
    {
        Task Push(string pageName);

        Task Pop();
    }
}
