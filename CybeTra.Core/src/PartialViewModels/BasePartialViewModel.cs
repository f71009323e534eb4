/*
 * Serves as the base for partial view models. It keeps the shared services and a snapshot of the
 * user's site and weather location ids, and compares that snapshot with the user's current values
 * to tell whether either one has changed.
 */
using Prism.Mvvm;
using Prism.Navigation;
using CybeTra.Core.Extensions;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.ViewModels.Interfaces;

namespace CybeTra.Core.PartialViewModels
{
    public class BasePartialViewModel : BindableBase, ITranslateAware, INavigatedAware, INavigationAware
    {
        protected string CurrentSiteId { get; private set; }
        protected string CurrentLocationId { get; private set; }
        protected IGrowingConditionsManager GrowingConditionsManager { get; }

        public BasePartialViewModel(
            ITranslateService translateService,
            IGrowingConditionsManager growingConditionsManager,
            IDiagnosticsService diagnosticsService,
            IUserDataManager userDataManager)
        {
            DiagnosticsService = diagnosticsService;
            TranslateService = translateService;
            GrowingConditionsManager = growingConditionsManager;
            UserDataManager = userDataManager;
        }

        public IDiagnosticsService DiagnosticsService { get; }

        /// <summary>
        /// Compares the snapshot with the current weather location id. Both null counts as
        /// unchanged, and before the first snapshot any set location counts as changed.
        /// </summary>
        public bool HasLocationChanged => CurrentLocationId != UserDataManager.WeatherLocation?.Id;

        public bool HasSiteChanged => CurrentSiteId.HasSiteChanged(UserDataManager);

        public ITranslateService TranslateService { get; }

        public IUserDataManager UserDataManager { get; }

        public virtual Task LoadData() => Task.CompletedTask;

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Overrides should call this base method, or the snapshot is not refreshed and the change
        /// checks keep comparing against stale ids.
        /// </summary>
        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
            EnsureCurrentSiteAndLocationUpdated();
        }

        /// <summary>
        /// Records whatever is current, null included; nothing else in this class writes these two
        /// ids.
        /// </summary>
        protected void EnsureCurrentSiteAndLocationUpdated()
        {
            CurrentSiteId = UserDataManager.Site?.Id;
            CurrentLocationId = UserDataManager.WeatherLocation?.Id;
        }
    }
}
