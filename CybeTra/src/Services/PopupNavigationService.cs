/*
 * Turns popup requests into calls on the yield navigation service: a page name becomes a relative
 * URI navigated with empty parameters, and closing pops the top page.
 */
using Prism.Navigation;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Services
{
    /// <summary>
    /// Opens a popup page by its name and closes the top popup.
    /// </summary>
    public class PopupNavigationService : IPopupNavigationService
    {
        private readonly IYieldNavigationService yieldNavigationService;

        public PopupNavigationService(IYieldNavigationService yieldNavigationService)
        {
            this.yieldNavigationService = yieldNavigationService;
        }

        public Task Push(string pageName)
        {
            // A null page name throws ArgumentNullException from the Uri constructor, before any
            // navigation starts.
            return yieldNavigationService.NavigateToPage(new Uri(pageName, UriKind.Relative), new NavigationParameters());
        }

        public Task Pop()
        {
            return yieldNavigationService.Pop();
        }
    }
}
