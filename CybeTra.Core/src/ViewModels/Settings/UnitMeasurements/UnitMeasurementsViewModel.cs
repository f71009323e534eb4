/*
 * Lets the user choose metric or US units through a two-segment control. OnNavigatedTo adds the
 * translated labels in metric-then-US order and reads the stored "UnitSystem" preference to pick
 * the starting index. IsLoading stays true until that index is set. A selection change validates
 * the index, updates SelectedSegmentIndex and writes the matching UnitSystem back to preferences.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using CybeTra.Core.Common;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.Models.Events;
using System.Collections.ObjectModel;

namespace CybeTra.Core.ViewModels.Settings.UnitMeasurements
{
    public class UnitMeasurementsViewModel : BaseViewModel
    {
        private readonly ITranslateService translateService;
        private readonly IPreferenceService preferenceService;

        private int selectedSegmentIndex;
        private DelegateCommand<int?> segmentSelectionChangedCommand;
        /// <summary>
        /// Starts true so the view treats the page as loading before OnNavigatedTo finishes.
        /// </summary>
        private bool isLoading = true;

        public ObservableCollection<string> Segments { get; } = new ObservableCollection<string>();

        public UnitMeasurementsViewModel(
            INavigationService navigationService,
            IBaseViewModelServiceContainer baseViewModelServiceContainer,
            ITranslateService translateService,
            IPreferenceService preferenceService
        ) : base(navigationService, baseViewModelServiceContainer)
        {
            this.translateService = translateService;
            this.preferenceService = preferenceService;
        }

        public DelegateCommand<int?> SegmentSelectionChangedCommand
        {
            get
            {
                return segmentSelectionChangedCommand ?? (segmentSelectionChangedCommand = new DelegateCommand<int?>(ExecuteSegmentSelectionChangedCommand));
            }
        }

        public int SelectedSegmentIndex
        {
            get { return selectedSegmentIndex; }
            set
            {
                SetProperty(ref selectedSegmentIndex, value);
            }
        }

        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                SetProperty(ref isLoading, value);
            }
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            
            IsLoading = true;

            // The order of these labels fixes the index mapping: 0 is metric and 1 is US, matching
            // the checks when the preference is read and written.
            Segments.Add(translateService.GetTranslatedString("MetricSegmentLabel"));
            Segments.Add(translateService.GetTranslatedString("USSegmentLabel"));

            var currentUnitSystem = await preferenceService.Get<UnitSystem>("UnitSystem");

            // Any stored value other than UnitSystem.US selects index 0 (metric).
            SelectedSegmentIndex = currentUnitSystem == UnitSystem.US ? 1 : 0;
            
            IsLoading = false;
        }

        private async void ExecuteSegmentSelectionChangedCommand(int? selectedIndex)
        {
            // Rejects null, negative or out-of-range indices. With two segments, 2 is ignored, and
            // before OnNavigatedTo adds labels every index is rejected.
            if (selectedIndex == null || selectedIndex < 0 || Segments.Count <= selectedIndex)
            {
                return;
            }

            SelectedSegmentIndex = selectedIndex.Value;

            // Index 0 maps to Metric and the only other valid index, 1, maps to US.
            var unitSystem = SelectedSegmentIndex == 0 ? UnitSystem.Metric : UnitSystem.US;

            await preferenceService.Set("UnitSystem", unitSystem);
        }

        public async void ExecuteGoBackCommand()
        {
            await NavigationService.GoBackAsync();
        }
    }
}
