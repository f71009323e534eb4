/*
 * Splash page view model that, once navigated to, gets the first page's path from the navigation
 * helper and navigates there. The navigation runs without being awaited, so OnNavigatedTo returns
 * right away; the base class leaves this page out of page-view tracking.
 */
namespace CybeTra.Core.ViewModels
{
    using Prism.Navigation;
    using CybeTra.Core.Common;
    using CybeTra.Core.Helpers;
    using CybeTra.Core.Services.Interfaces;

    public class SplashViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// The same instance that the base class exposes as NavigationService.
        /// </summary>
        private readonly INavigationService navigationService;

        #endregion

        #region Constructors

        public SplashViewModel(INavigationService navigationService, IBaseViewModelServiceContainer baseViewModelServiceContainer) : base(navigationService, baseViewModelServiceContainer)
        {
            this.navigationService = navigationService;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            NavigateToFirstPage();
        }

        #endregion

        #region Private Methods

        private async void NavigateToFirstPage()
        {
            string path = await NavigationHelper.GetFirstPageNavigationPathAsync();
            await navigationService.NavigateAsync(path);
        }

        #endregion
    }
}
