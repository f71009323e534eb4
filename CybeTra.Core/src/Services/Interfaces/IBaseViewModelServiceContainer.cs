/*
 * Gathers fourteen services and managers behind read-only getters so that one object can give a
 * view model authentication, tabs, connectivity, dialogs, diagnostics, preferences, time zones,
 * translation, version and general information.
 */
using Prism.Events;
using CybeTra.Core.Managers.Interfaces;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IBaseViewModelServiceContainer
    {
        IAuthenticationCacheService AuthenticationCacheService { get; }

        IAuthenticationService AuthenticationService { get; }
        
        IBottomTabsService BottomTabsService { get; }

        IConnectionStatusManager ConnectionStatusManager { get; }

        /// <summary>
        /// The property is named DeviceService, but its type is ICustomDeviceService.
        /// </summary>
        ICustomDeviceService DeviceService { get; }

        IDiagnosticsService DiagnosticsService { get; }

        IEventAggregator EventAggregator { get; }

        IInAppDialogService InAppDialogService { get; }

        IUserDataManager UserDataManager { get; }

        ITimeZoneService TimeZoneService { get; }

        IPreferenceService PreferenceService { get; }

        IVersionService VersionService { get; }

        ITranslateService TranslateService { get; }
        
        IGeneralInfoManager GeneralInfoManager { get; }
    }
}
