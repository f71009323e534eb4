    using Prism.Navigation;
    using CybeTra.Core.Services.Interfaces;
    using System.Threading.Tasks;

    namespace CybeTra.Core.ViewModels
    {
        /// <summary>
        /// Popup shown when the published version is newer than the running one; closing it sends
        /// the user to the store.
        /// </summary>
        public class AppUpdateViewModel : BasePopupViewModel
        {
            public AppUpdateViewModel(INavigationService navigationService,
                    IBaseViewModelServiceContainer baseViewModelServiceContainer) : base(navigationService, baseViewModelServiceContainer)
            {
            }

            /// <summary>
            /// Replaces the base behaviour of going back, so closing never returns to the screen
            /// beneath the popup.
            /// </summary>
            protected override async Task ExecuteClosePopupCommand()
            {
                /* user has decided to close popup so
                 * navigate to either:
                 * playstore
                 * or
                 * appstore for relevant platform
                 */
                await HandleStoreNavigation();
            }
        }
    }
