/*
 * Builds the list of growing-conditions tiles the user can reorder. On navigation, the view model
 * takes either the regular or the 180-day phenomena streams from the data store, depending on the
 * page flow it was given. It sorts them with a comparer built from user data and turns each one
 * into a tile configuration with a translated display name. Reordering copies the current list,
 * moves one entry and asks the user data manager to persist the result. Going back publishes a
 * tile-config change event and hands the same flow back to the previous page.
 */
using Common.Phenomena.Interfaces;
using Prism.Navigation;
using CybeTra.Core.Commands;
using CybeTra.Core.Common;
using CybeTra.Core.DataStores.Interfaces;
using CybeTra.Core.Extensions;
using CybeTra.Core.Helpers;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.Events;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.Interfaces;
using CybeTra.Core.Services.Interfaces;
using System.Collections.ObjectModel;

namespace CybeTra.Core.ViewModels.GrowingConditions
{
    public class GrowingConditionsTilesConfigurationViewModel : BaseViewModel
    {
        private readonly PhenomenaStreamsListingComparer phenomenaStreamsListingComparer;
        private readonly IGrowingConditionsDataStore growingConditionsDataStore;
        private readonly ITranslateService translateService;
        private readonly IUnitDetailsManager unitDetailsManager;

        private DelegateAsyncCommand goBackCommand;

        private bool tileConfigurationChanged;
        /// <summary>
        /// Each LoadData call increments this counter. A running load compares its captured value
        /// against it after every await and stops if a newer load has started.
        /// </summary>
        private int loadGeneration;
        /// <summary>
        /// Holds the last page flow found in navigation parameters. It keeps its earlier value when
        /// a later navigation omits the parameter, and GoBack passes it back.
        /// </summary>
        private EditOptionspageFlow flow;

        /// <summary>
        /// Entries are keyed by each stream's unique tile-config key. A later stream with the same
        /// key overwrites the earlier entry here, while the observable list still receives both.
        /// </summary>
        IDictionary<string, TileConfiguration> tileConfigurationDictionary = new Dictionary<string, TileConfiguration>();

        public ObservableCollection<ITileConfiguration> PhenomenaStreamTileConfigurations { get; } = new();

        public GrowingConditionsTilesConfigurationViewModel(
            INavigationService navigationService,
            IBaseViewModelServiceContainer baseViewModelServiceContainer,
            IUserDataManager userDataManager,
            IGrowingConditionsDataStore growingConditionsDataStore,
            ITranslateService translateService,
            IUnitDetailsManager unitDetailsManager) : base(navigationService, baseViewModelServiceContainer)
        {
            this.growingConditionsDataStore = growingConditionsDataStore;
            this.translateService = translateService;
            this.unitDetailsManager = unitDetailsManager;

            phenomenaStreamsListingComparer = new PhenomenaStreamsListingComparer(userDataManager);
        }

        public DelegateAsyncCommand GoBackCommand =>
            goBackCommand ?? (goBackCommand = new DelegateAsyncCommand(ExecuteGoBackCommand));

        /// <summary>
        /// Both OnNavigatingTo and OnNavigatedTo start a load, so one navigation can run LoadData
        /// twice. The generation counter lets the later call win.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.TryGetValue("EditOptionsPageFlow", out EditOptionspageFlow flow))
            {
                this.flow = flow;
            }
            base.OnNavigatedTo(parameters);

            await LoadData(this.flow);
        }

        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            if (parameters.TryGetValue("EditOptionsPageFlow", out EditOptionspageFlow flow))
            {
                this.flow = flow;
            }
            base.OnNavigatingTo(parameters);

            await LoadData(this.flow);
        }

        /// <summary>
        /// Both indices are positions in PhenomenaStreamTileConfigurations. Only the copy is moved
        /// and persisted; the bound collection is left unchanged. For example, moving from 0 to 2
        /// in [A,B,C] saves [B,C,A].
        /// </summary>
        public async Task UpdatePhenomenaStreamTileConfigurationOrder(int newPosition, int oldPosition)
        {
            var newTileConfig = new ObservableCollection<ITileConfiguration>(PhenomenaStreamTileConfigurations);
            newTileConfig.Move(oldPosition, newPosition);

            if (await UserDataManager.UpdateGrowingConditionsTilesConfig(newTileConfig))
            {
                tileConfigurationChanged = true;
            }
        }

        private async Task ExecuteGoBackCommand()
        {
            EventAggregator.GetEvent<TileConfigChangeEvent>().Publish();

            var navigationParameters = new NavigationParameters();
            navigationParameters.Add("EditOptionsPageFlow", flow);
            await NavigationService.GoBackAsync(navigationParameters);
        }

        private async Task LoadData(EditOptionspageFlow flow)
        {
            // The list and dictionary are cleared before any await, so a newer load wipes whatever
            // a superseded load has already added.
            var generation = ++loadGeneration;
            PhenomenaStreamTileConfigurations.Clear();
            tileConfigurationDictionary.Clear();

            var phenomenaStreams = growingConditionsDataStore.PhenomenaStreams;
            // Every flow other than From180Days keeps the regular streams.
            if(flow == EditOptionspageFlow.From180Days)
            {
                phenomenaStreams = growingConditionsDataStore.OneEightyPhenomenaStreams;
            }
           
            // Streams that do not implement the key-aware interface reach the comparer as null
            // through the `as` cast. ToArray fixes the order before the awaits in the loop.
            var sortedList = phenomenaStreams.Value.OrderBy(ps => ps as IPhenomenaStreamUniqueKeyAware, phenomenaStreamsListingComparer).ToArray();

            foreach (var phenomenaStreamWithMetadata in sortedList)
            {
                string uniquePhenomenaKey = phenomenaStreamWithMetadata.ToUniqueTileConfigKey();
                var formattedName = await phenomenaStreamWithMetadata.ToFormattedName(growingConditionsDataStore, translateService, unitDetailsManager);
                // Checked after each awaited name lookup, so two overlapping loads never
                // interleave entries in the same collection.
                if (generation != loadGeneration)
                {
                    return;
                }
                // Depth is null when the stream has no metadata.
                var config = new TileConfiguration(phenomenaStreamWithMetadata.TileType, formattedName, phenomenaStreamWithMetadata.NormalisedPhenomena.Id, phenomenaStreamWithMetadata.PhenomenaStreamGroupId, phenomenaStreamWithMetadata.Metadata?.Depth); 
                PhenomenaStreamTileConfigurations.Add(config);

                tileConfigurationDictionary[uniquePhenomenaKey] = config;
            }
        }
    }
}
