/*
 * Collects fourteen shared services and managers in one object and hands them out unchanged
 * through get-only properties. A view model such as CalendarForecastViewModel takes this single
 * argument and passes it to its base class. The container holds no logic or state of its own
 * beyond these references.
 */
using Prism.Events;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Services
{
    public class BaseViewModelServiceContainer : IBaseViewModelServiceContainer
    {
        #region Constructors

        /// <summary>
        /// Arguments are stored without null checks, so a null service only fails when something
        /// uses its property.
        /// </summary>
        public BaseViewModelServiceContainer(
            IEventAggregator eventAggregator,
            IAuthenticationCacheService authenticationCacheService,
            IAuthenticationService authenticationService,
            IInAppDialogService inAppDialogService,
            IDiagnosticsService diagnosticsService,
            IConnectionStatusManager connectionStatusManager,
            ICustomDeviceService deviceService,
            IUserDataManager userDataManager,
            IBottomTabsService bottomTabsService, 
            ITimeZoneService timeZoneService,
            IPreferenceService preferenceService, 
            ITranslateService translateService,
            IVersionService versionService, 
            IGeneralInfoManager generalInfoManager)
        {
            BottomTabsService = bottomTabsService;
            UserDataManager = userDataManager;
            AuthenticationCacheService = authenticationCacheService;
            AuthenticationService = authenticationService;
            InAppDialogService = inAppDialogService;
            EventAggregator = eventAggregator;
            DiagnosticsService = diagnosticsService;
            ConnectionStatusManager = connectionStatusManager;
            DeviceService = deviceService;
            TimeZoneService = timeZoneService;
            PreferenceService = preferenceService;
            TranslateService = translateService;
            VersionService = versionService;
            GeneralInfoManager = generalInfoManager;
        }

        #endregion
        #region Public properties

        /// <summary>
        /// Get-only, so the references set in the constructor stay the same for the container's
        /// lifetime.
        /// </summary>
        public IAuthenticationCacheService AuthenticationCacheService { get; }

        public IAuthenticationService AuthenticationService { get; }

        public IBottomTabsService BottomTabsService { get; }

        public IConnectionStatusManager ConnectionStatusManager { get; }

        /// <summary>
        /// Named DeviceService but typed ICustomDeviceService, the interface that
        /// CustomDeviceService implements with its main-thread helpers.
        /// </summary>
        public ICustomDeviceService DeviceService { get; }

        public IDiagnosticsService DiagnosticsService { get; }

        public IEventAggregator EventAggregator { get; }

        public IInAppDialogService InAppDialogService { get; }

        public IPreferenceService PreferenceService { get; }

        public IUserDataManager UserDataManager { get; }
        
        public ITimeZoneService TimeZoneService { get; }

        public IVersionService VersionService { get; }
        
        public ITranslateService TranslateService { get; }

        public IGeneralInfoManager GeneralInfoManager { get; }

        #endregion
    }
}
