/*
 * Extends Prism's INavigationService with navigation keyed by view model type, going back several
 * pages, popup dismissal, tab switching and root navigation.
 */
using System;
using System.Threading.Tasks;
using Prism.Navigation;

namespace CybeTra.Core.Services.Interfaces
{
    public interface ICustomPageNavigationService : INavigationService
    {
        Task GoBackAsync(int numberOfPagesToGoBack = 0, NavigationParameters navigationParameters = null);

        Task GoBackPopupAsync(bool animate = true);

        /// <summary>
        /// The generic overload and the Type overload take the same options; noHistory defaults to
        /// false here but to true in NavigateToTabAsync.
        /// </summary>
        Task NavigateAsync<T>(NavigationParameters navigationParameters = null, bool? useModalNavigation = null,
            bool animated = true, bool injectNavigationPage = false, bool noHistory = false);

        Task NavigateAsync(Type viewModelType, NavigationParameters navigationParameters = null,
            bool? useModalNavigation = null, bool animated = true, bool injectNavigationPage = false, bool noHistory = false);

        Task NavigateToFirstPageAsync();

        /// <summary>
        /// Returns a Type, and can take the view model types to stack inside the tab.
        /// </summary>
        Task<Type> NavigateToTabAsync<T>(Type[] tabPageNavStackViewModelTypes = null, NavigationParameters navigationParameters = null, bool noHistory = true, bool injectionNavigationPage = false);

        Task NavigateToRootAync(NavigationParameters navigationParameters);
    }
}
