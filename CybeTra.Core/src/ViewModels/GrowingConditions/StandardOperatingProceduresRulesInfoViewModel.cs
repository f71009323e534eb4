/*
 * Backs a popup that shows a header, a subheader and a list of rule detail entries, all passed in
 * as navigation parameters. OnNavigatedTo reads the "Header", "SubHeader" and "DetailsList"
 * parameters. It hands them to ApplyBindings only when all three are present and non-empty;
 * otherwise the bound properties are left unchanged. The close command goes back through the
 * navigation service. The config command opens the RecommendationConfigViewModel page, passing on
 * the string it receives as "SopName".
 */
using System.Collections.Generic;
using Prism.Commands;
using Prism.Navigation;
using CybeTra.Core.Common.VisualStates.Locations;
using CybeTra.Core.Helpers;
using CybeTra.Core.Models;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.ViewModels.Recommendations;

namespace CybeTra.Core.ViewModels.GrowingConditions
{
    public class StandardOperatingProceduresRulesInfoViewModel : BaseViewModel
    {
        private string subHeader = default;
        private DelegateCommand closePopupCommand = default;
        private DelegateCommand<string> gotoConfigsCommand = default;
        private List<StandardOperatingProceduresRulesHeaderInfo> details = default;
        private DataAvailability dataAvailabilityState;
        private readonly INavigationService navigationService;
        private string header = string.Empty;

        public StandardOperatingProceduresRulesInfoViewModel(
            INavigationService navigationService,
            IBaseViewModelServiceContainer baseViewModelServiceContainer)           
            : base(navigationService, baseViewModelServiceContainer)
        {
            this.navigationService = navigationService;
        }

        /// <summary>
        /// Created on first read and cached in the field, so every later read returns the same
        /// command instance.
        /// </summary>
        public DelegateCommand ClosePopupCommand =>
            closePopupCommand ??= new DelegateCommand(ExecuteClosePopupCommand);

        public DelegateCommand<string> GotoConfigsCommand =>
            gotoConfigsCommand ??= new DelegateCommand<string>(ExecuteGotoConfigCommand);

        public string Header
        {
            get => header;
            set => SetProperty(ref header, value);
        }

        public string SubHeader
        {
            get => subHeader;
            set => SetProperty(ref subHeader, value);
        }

        public List<StandardOperatingProceduresRulesHeaderInfo> Details
        {
            get => details;
            set => SetProperty(ref details, value);
        }

        public DataAvailability DataAvailabilityState
        {
            get => dataAvailabilityState;
            set => SetProperty(ref dataAvailabilityState, value);
        }

        /// <summary>
        /// The checks run in order and each returns early, so a blank header stops the method
        /// before the subheader or list is read. A null or empty list likewise leaves Details and
        /// DataAvailabilityState untouched.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Validate header text
            if (!parameters.TryGetValue<string>("Header", out var header)
                || string.IsNullOrWhiteSpace(header))
            {
                return;
            }

            // Validate SubHeader text
            if (!parameters.TryGetValue<string>("SubHeader", out var subHeader)
                || string.IsNullOrWhiteSpace(subHeader))
            {
                return;
            }

            // Validate details list
            if (!parameters.TryGetValue<List<StandardOperatingProceduresRulesHeaderInfo>>("DetailsList", out var details)
                || details is null || details.Count == 0)
            {
                return;
            }

            ApplyBindings(header, subHeader, details);
        }

        private void ApplyBindings(
            string header,
            string subHeader,
            List<StandardOperatingProceduresRulesHeaderInfo> details)
        {
            // Setting Loading before the values and Loaded after them lets bindings on the state
            // see the update happen.
            DataAvailabilityState = DataAvailability.Loading;
            Header = header;
            SubHeader = subHeader;
            Details = details;
            DataAvailabilityState = DataAvailability.Loaded;
        }

        /// <summary>
        /// Going back closes the popup and returns to the page that opened it.
        /// </summary>
        private async void ExecuteClosePopupCommand()
        {
            await navigationService.GoBackAsync();
        }

        /// <summary>
        /// The command parameter from the view is forwarded unchanged as "SopName", including when
        /// it is null.
        /// </summary>
        private async void ExecuteGotoConfigCommand(string sopName)
        {
            var path = NavigationHelper.GetPageNavigationPath<RecommendationConfigViewModel>();
            await navigationService.NavigateAsync(path, new NavigationParameters { { "SopName", sopName } });
        }
    }
}
