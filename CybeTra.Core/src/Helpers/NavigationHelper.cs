/*
 * Builds Prism navigation URI strings from view model types, using
 * Utilities.CreatePageNameForViewModel to turn each type into a page name. A leading "/" makes the
 * path absolute, which Prism uses to replace the navigation stack. A "NavigationPage/" prefix
 * wraps the first page in a navigation page. GetFirstPageNavigationPathAsync uses both builders to
 * pick the start path from a stored sign-in flag.
 */
using DryIoc;
using Microsoft.Maui.Devices;
using Prism.Ioc;
using CybeTra.Core.Common;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.ViewModels;
using CybeTra.Core.ViewModels.Recommendations;
using CybeTra.Core.ViewModels.Settings;
using CybeTra.Core.ViewModels.WeatherForecast;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CybeTra.Core.Helpers
{
    public static class NavigationHelper
    {
        public static string GetTabNavigationPath<T>(Type[] tabPageNavStackViewModelTypes = null, bool noHistory = true, bool injectNavigationPage = false)
        {
            // These four tabs are always created, in this order, each inside its own
            // NavigationPage.
            var allTabPageViewModelNames = new string[]
            {
                nameof(SettingsViewModel), nameof(ViewModels.GrowingConditions.GrowingConditionsViewModel), nameof(RecommendationViewModel), nameof(WeatherForecastViewModel)
            };

            // The growing conditions tab is always the selected one, and any extra view model
            // types are pushed onto its stack.
            var tabNavigationPageViewModelType = typeof(ViewModels.GrowingConditions.GrowingConditionsViewModel);
            var tabPageNavStackPathSegments = (tabPageNavStackViewModelTypes ?? Array.Empty<Type>()).Select(
                x => Utilities.CreatePageNameForViewModel(x))?.ToArray() ?? Array.Empty<string>();
            var createQueryParameters = new List<string>();
            foreach (var allPageViewModelName in allTabPageViewModelNames)
            {
                var allTabPageName = Utilities.CreatePageNameForViewModel(allPageViewModelName);
                var createTabQueryName = $"createTab=NavigationPage|{allTabPageName}";
                createQueryParameters.Add(createTabQueryName);
            }

            var combinedCreateQueryParameterValues = string.Join("&", createQueryParameters);
            var createQueryParameterSegment = combinedCreateQueryParameterValues;
            var tabPageNavStackPath = string.Join("/", tabPageNavStackPathSegments);
            // For example, stack types A and B give "selectedTab=NavigationPage|<growing
            // conditions page>/<A page>/<B page>". With no stack types, no trailing slash is
            // added.
            var selectedTabModelTypePath = $"selectedTab=NavigationPage|{Utilities.CreatePageNameForViewModel(tabNavigationPageViewModelType)}" +
                $"{(tabPageNavStackPathSegments.Any() ? "/" : string.Empty)}{tabPageNavStackPath}";
            var mainTabbedViewPageName = Utilities.CreatePageNameForViewModel(typeof(T));
            // The result has the form "<T page>?createTab=...&selectedTab=...", with the four
            // createTab parameters joined by "&".
            var duplicateTabNavigationPath = $"{mainTabbedViewPageName}?{createQueryParameterSegment}&{selectedTabModelTypePath}";

            if (injectNavigationPage)
            {
                duplicateTabNavigationPath = $"NavigationPage/{duplicateTabNavigationPath}";
            }

            // The prefix is added before the slash, so using both options gives
            // "/NavigationPage/<T page>?...".
            if (noHistory)
            {
                duplicateTabNavigationPath = duplicateTabNavigationPath.Insert(0, "/");
            }

            return duplicateTabNavigationPath;
        }

        public static string GetPageNavigationPath<T>(bool? useModalNavigation = null, bool animated = true, bool injectNavigationPage = false, bool noHistory = false)
        {
            var newNavigationPageName = Utilities.CreatePageNameForViewModel(typeof(T));

            if (injectNavigationPage)
            {
                newNavigationPageName = $"NavigationPage/{newNavigationPageName}";
            }

            // As in the tab path, the slash goes in front of any NavigationPage prefix.
            if (noHistory)
            {
                newNavigationPageName = newNavigationPageName.Insert(0, "/");
            }

            return newNavigationPageName;
        }

        public static async Task<string> GetFirstPageNavigationPathAsync()
        {
            var isNoHistory = true;
            // Android gets a relative path, while other platforms get an absolute one.
            if (DeviceInfo.Current.Platform == DevicePlatform.Android)
            {
                isNoHistory = false;
            }

            var preferenceService = new Lazy<IPreferenceService>(() => ContainerLocator.Container.Resolve<IPreferenceService>());

            // A true "PreviouslyAuthenticated" preference, which defaults to false, opens the main
            // tabs; otherwise the welcome page opens. Either path is wrapped in a NavigationPage.
            var isAlreadySignedIn = await preferenceService.Value.GetBoolean("PreviouslyAuthenticated", false, true);
            return isAlreadySignedIn
                ? NavigationHelper.GetTabNavigationPath<MainTabbedViewModel>(noHistory: isNoHistory, injectNavigationPage: true)
                : NavigationHelper.GetPageNavigationPath<ViewModels.Welcome.WelcomeViewModel>(noHistory: isNoHistory, injectNavigationPage: true);
        }
    }
}
