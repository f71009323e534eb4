/*
 * Gives popup view models a close command that navigates back by default. Subclasses change what
 * closing does by overriding ExecuteClosePopupCommand, which the lazily built command calls.
 */
namespace CybeTra.Core.ViewModels
{
    using Prism.Navigation;
    using CybeTra.Core.Commands;
    using CybeTra.Core.Models.Charts.Interfaces;
    using CybeTra.Core.Services.Interfaces;
    using System.Threading.Tasks;

    public class BasePopupViewModel : BaseViewModel,
            IPopupViewModel
    {
        #region Fields

        private DelegateAsyncCommand closePopupCommand;

        #endregion

        #region Constructors

        public BasePopupViewModel(INavigationService navigationService,
                IBaseViewModelServiceContainer baseViewModelServiceContainer) : base(navigationService, baseViewModelServiceContainer)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Built on first read and cached in the field, so every binding gets the same command
        /// instance.
        /// </summary>
        public DelegateAsyncCommand ClosePopupCommand =>
                closePopupCommand ?? (closePopupCommand = new DelegateAsyncCommand(ExecuteClosePopupCommand));

        #endregion

        #region Protected Methods

        /// <summary>
        /// Returns the back-navigation task so the command completes when navigation does;
        /// AppUpdateViewModel overrides this to open the store instead.
        /// </summary>
        protected virtual Task ExecuteClosePopupCommand()
        {
            return NavigationService.GoBackAsync();
        }

        #endregion
    }
}
