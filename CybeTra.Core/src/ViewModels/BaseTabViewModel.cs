    namespace CybeTra.Core.ViewModels
    {
        using Prism;
        using Prism.Navigation;
        using CybeTra.Core.Common;
        using CybeTra.Core.Services.Interfaces;
        using CybeTra.Core.ViewModels.GrowingConditions;
        using CybeTra.Core.ViewModels.WeatherForecast;
        using System;

        /// <summary>
        /// Base for view models that live inside the tabbed host; tab switches are reported through
        /// IActiveAware instead of page navigation.
        /// </summary>
        public class BaseTabViewModel : BaseViewModel,
                IActiveAware
        {
            #region Fields

            private bool isActive;
            private bool initialNavigationHappened;
            private bool isFirstLoad;

            #endregion

            #region Constructors

            public BaseTabViewModel(INavigationService navigationService,
                    IBaseViewModelServiceContainer baseViewModelServiceContainer) : base(navigationService, baseViewModelServiceContainer)
            {
            }

            #endregion

            #region Events

            public event EventHandler IsActiveChanged;

            #endregion

            #region Properties

            public bool IsActive
            {
                get => isActive;
                // Until InitialNavigationHappened is set, the first assignment is dropped, so
                // neither isActive nor the event changes. OnNavigatedTo also sets the flag, so a
                // tab that was navigated to takes every assignment after that.
                set
                {
                    /* first set never triggers the changed event as 
                     * it will be set to false by the navigation lib
                     * default, but our view should be displayed initially
                     * so we need to ignore this hence the check for initial
                     * nav
                     */
                    if (!InitialNavigationHappened)
                    {
                        InitialNavigationHappened = true;
                        return;
                    }

                    // OnIsActiveChanged runs only when the value actually changes, so setting the
                    // same value twice logs a single view.
                    SetProperty(ref isActive, value, OnIsActiveChanged);
                }
            }

            /// <summary>
            /// Handles the case where the tab being navigated to, as this view model is shared between all tabs, is the first tab.
            /// Eg. We start on Profile tab, we navigate to Weather, then back to Profile which is the first tab. However we do not
            /// want to log an event for the Profile tab, given we're redirected to it.
            /// </summary>
            protected bool InitialNavigationHappened
            {
                get => initialNavigationHappened;
                private set => SetProperty(ref initialNavigationHappened, value);
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// Marks the tab as navigated so that any later IsActive set counts.
            /// </summary>
            public override void OnNavigatedTo(INavigationParameters parameters)
            {
                base.OnNavigatedTo(parameters);
                InitialNavigationHappened = true;
            }

            #endregion

            #region Protected Methods

            protected virtual void OnIsActiveChanged()
            {
                IsActiveChanged?.Invoke(this, EventArgs.Empty);

                // Only activation is logged and recorded; deactivation just raises the event.
                if (IsActive)
                {
                    // Log each view if navigated to programatically or manually
                    Type tabType = GetType();

                    // The weather tab logs under a fixed event name, and the growing conditions
                    // tab logs nothing here; every other tab logs its type name.
                    if (this is WeatherForecastViewModel)
                    {
                        DiagnosticsService.TrackEvent("Viewing14dayWeather");
                    }
                    else if (this is not GrowingConditionsViewModel)
                    {
                        DiagnosticsService.TrackEvent(tabType.Name);
                    }

                    // Stores which tab is showing so other code can read the current selection.
                    BottomTabsService.CurrentlySelectedTabType = tabType;
                }
            }

            #endregion
        }
    }
