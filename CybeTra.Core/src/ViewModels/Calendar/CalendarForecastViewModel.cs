/*
 * Backs a popup that shows calendar forecast data received through navigation, measures how long
 * the popup stays open and links to a support article. OnNavigatedTo takes the
 * CalendarComponentModel from the CalendarData parameter and stamps the opening time. The close
 * command measures from that stamp, logs the duration as a diagnostics event and pops the popup.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Prism.Commands;
using Prism.Navigation;
using CybeTra.Core.Commands;
using CybeTra.Core.Models;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.ViewModels.Calendar
{
    public class CalendarForecastViewModel: BaseViewModel
    {
        #region Private properties

        private readonly IBaseViewModelServiceContainer baseViewModelServiceContainer;
        private CalendarComponentModel calendarData;
        private DateTimeOffset openingPopupTime;
        private DelegateAsyncCommand supportLinkCommand;
        private DelegateCommand closePopupCommand;
        private IPopupNavigationService popupNavigationService;

        #endregion
        #region Constructors

        public CalendarForecastViewModel(INavigationService navigationService,
            IBaseViewModelServiceContainer baseViewModelServiceContainer,
            IPopupNavigationService popupNavigationService) : base(navigationService, baseViewModelServiceContainer)
        {
            this.baseViewModelServiceContainer = baseViewModelServiceContainer;
            this.popupNavigationService = popupNavigationService;
        }

        #endregion
        #region Public properties

        /// <summary>
        /// Created on first access and reused, so bindings get the same command each time.
        /// </summary>
        public DelegateAsyncCommand SupportLinkCommand =>
            supportLinkCommand ?? (supportLinkCommand = new DelegateAsyncCommand(ExecuteSupportLinkCommand));

        public DelegateCommand ClosePopupCommand =>
            closePopupCommand ?? (closePopupCommand = new DelegateCommand(ExecuteClosePopupCommand));

        public CalendarComponentModel CalendarData
        {
            get => calendarData;
            set => SetProperty(ref calendarData, value);
        }

        #endregion
        #region Overridden methods

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // If the parameter is missing, CalendarData keeps its previous value.
            if (parameters.TryGetValue("CalendarData", out CalendarComponentModel calendarWidgetStatistics))
            {
                CalendarData = calendarWidgetStatistics;
            }
            base.OnNavigatedTo(parameters);
            // Stamped after the base call; the close command subtracts it from the closing time.
            openingPopupTime = DateTimeOffset.UtcNow;
        }

        #endregion
        #region Private helpers

        /// <summary>
        /// Because this is async void, the command returns at the first await and nothing observes
        /// an exception from Pop.
        /// </summary>
        private async void ExecuteClosePopupCommand()
        {
            var closePopupTime = DateTimeOffset.UtcNow;
            // Example: opening at 10:00:00 and closing at 10:00:12.5 gives 12.5, which the N
            // format logs as 12.50 under a culture with two decimal digits.
            var timeSpentInSeconds = closePopupTime.Subtract(openingPopupTime).TotalSeconds;

            DiagnosticsService.TrackEvent("CalendarForecastPopupOpened", new Dictionary<string, string>()
            {
                { "TimeSpentInSeconds", timeSpentInSeconds.ToString("N") }
            });
            await popupNavigationService.Pop();
        }

        private async Task ExecuteSupportLinkCommand()
        {
            DiagnosticsService.TrackEvent("CalendarForecastSupportLinkTapped");
            // SystemPreferred lets the platform choose its preferred browser view for the article.
            await Browser.OpenAsync("https://support.example/hc/en-gb/articles/19042811088793", BrowserLaunchMode.SystemPreferred);
        }

        #endregion
    }
}
