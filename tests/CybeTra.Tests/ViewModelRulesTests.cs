/*
 * Drives the site selector, locations, recommendation config, recommendation grid and seven-day
 * chart view models directly, each against a FarmApiServer started for the test instance and a
 * CoreStack that joins the real managers, cache and user-data manager to it. The device-facing
 * services are replaced by the nested classes: navigation calls land in lists, tracked errors and
 * alerts are collected, preferences live in a dictionary and main-thread dispatch runs inline.
 * Because loads finish in background work, most checks go through Until, which polls a condition
 * and, on failure, reports the collected errors and alerts. Tests that need a failing API use a
 * second server they dispose, or an unreachable base address, so the shared server stays up.
 */
using System.Windows.Input;
using Common.Phenomena.Manager;
using Common.Phenomena.Services;
using CybeTra.Core.Common;
using CybeTra.Core.DataStores;
using CybeTra.Core.Managers;
using CybeTra.Core.PartialViewModels;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.API.ResponseData.Sites;
using CybeTra.Core.Processors;
using CybeTra.Core.Services;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.ViewModels.Locations;
using CybeTra.Core.ViewModels.Recommendations;
using CybeTra.Core.ViewModels.Settings.Sites;
using Prism.Events;
using Prism.Navigation;
using Xunit;
using SiteSelectorData = CybeTra.Core.Common.VisualStates.SiteSelector.DataAvailability;
using SopConfigData = CybeTra.Core.Common.VisualStates.StandardOperatingProceduresHourlyData.DataAvailability;
using LocationsData = CybeTra.Core.Common.VisualStates.Locations.DataAvailability;
using ChartsData = CybeTra.Core.Common.VisualStates.GrowingConditions.Charts.DataAvailability;

namespace CybeTra.Tests;

// The view-model rules that the site selector, locations, recommendations and recommendation config jobs rest on,
// through the real managers and the local API server (stubs/FarmApi); only the device edges
// (preferences, main thread, navigation, diagnostics) are replaced.
public class ViewModelRulesTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own server, and whatever
    /// one test saves does not reach another.
    /// </summary>
    private readonly FarmApiServer server = new();
    private readonly CoreStack app;

    public ViewModelRulesTests() => app = new CoreStack(server.BaseUrl);

    /// <summary>
    /// Stops the server once its test ends.
    /// </summary>
    public void Dispose() => server.Dispose();

    [Fact]
    public async Task Site_search_keeps_the_sites_whose_name_contains_the_phrase_in_any_case()
    {
        var viewModel = new SitesSelectorViewModel(app.Navigation, app.Container, new SiteManager(app.Http, app.Cache));
        await viewModel.OnNavigatedToAsync(new NavigationParameters());
        // Loading continues after the navigation call returns, so the test waits for the Loaded
        // state.
        await Until(() => viewModel.DataAvailabilityState == SiteSelectorData.Loaded);
        var all = Names(viewModel.Sites);
        Assert.Equal(new[] { "Hunter Valley Vineyard", "Riverina Orchard" }, all.OrderBy(n => n));

        // Leading and trailing spaces and mixed case still match: " oRCH " keeps only Riverina
        // Orchard.
        viewModel.SearchPhrase = " oRCH ";
        ((ICommand)viewModel.FilterSitesCommand).Execute(null);
        Assert.Equal(new[] { "Riverina Orchard" }, Names(viewModel.Sites));

        viewModel.SearchPhrase = "no such site";
        ((ICommand)viewModel.FilterSitesCommand).Execute(null);
        // A phrase matching nothing leaves the list empty, not the full list.
        Assert.Empty(viewModel.Sites);

        viewModel.SearchPhrase = string.Empty;
        ((ICommand)viewModel.FilterSitesCommand).Execute(null);
        // An empty phrase restores every site in the order first loaded, since `all` was taken
        // unsorted.
        Assert.Equal(all, Names(viewModel.Sites));
    }

    [Fact]
    public async Task Selecting_another_site_switches_to_it_and_goes_back_asking_for_a_refresh()
    {
        // Loads the site details first; the default site is Hunter Valley Vineyard, which the
        // selector must then mark as selected.
        Assert.True(await app.UserData.EnsureSiteDetailsAvailable());
        Assert.Equal("Hunter Valley Vineyard", app.UserData.Site.Name);
        var viewModel = new SitesSelectorViewModel(app.Navigation, app.Container, new SiteManager(app.Http, app.Cache));
        await viewModel.OnNavigatedToAsync(new NavigationParameters());
        await Until(() => viewModel.DataAvailabilityState == SiteSelectorData.Loaded);
        Assert.True(viewModel.Sites.Single(s => s.Name == "Hunter Valley Vineyard").IsSelected);

        await viewModel.SelectSiteCommand.ExecuteAsync(viewModel.Sites.Single(s => s.Name == "Riverina Orchard"));

        Assert.Equal("Riverina Orchard", app.UserData.Site.Name);
        // Either of the new site's locations is accepted; the test does not pin which one becomes
        // the weather location.
        Assert.Contains(app.UserData.WeatherLocation.Name, new[] { "North Orchard", "South Orchard" });
        Assert.Equal(new[] { "Riverina Orchard" }, Names(viewModel.Sites.Where(s => s.IsSelected)));
        // Exactly one GoBack is recorded, and its parameters ask the previous page to refresh its
        // data.
        var back = Assert.Single(app.Navigation.Back);
        Assert.True(back.GetValue<bool>("RequiresDataRefresh"));
    }

    [Fact]
    public async Task Locations_are_searched_sorted_and_filtered_among_the_sites_locations()
    {
        var unitDetails = new UnitDetailsManager(new UnitDetailsService());
        var streams = new PhenomenaStreamsManager(app.Http, app.Diagnostics, new PhenomenaTransformationService(), app.Cache, app.Preferences);
        var viewModel = new LocationsViewModel(app.Navigation, app.Diagnostics, app.Container, app.Translate, app.Preferences, streams,
            new TimeZoneService(app.Diagnostics), unitDetails);

        // Setting IsActive is what starts the load.
        viewModel.IsActive = true;
        await Until(() => viewModel.DataAvailabilityState == LocationsData.Loaded && viewModel.Locations.Count == 2);
        // Highest temperature first by default; alphabetical sorts ignore the readings.
        await SelectOrdering(viewModel, PhenomenaSortOrder.AlphabeticalDesc);
        // AlphabeticalDesc puts Pokolbin Block before Broke Block; the opposite order comes next.
        await Until(() => Names(viewModel.Locations).SequenceEqual(new[] { "Pokolbin Block", "Broke Block" }));
        await SelectOrdering(viewModel, PhenomenaSortOrder.AlphabeticalAsc);
        await Until(() => Names(viewModel.Locations).SequenceEqual(new[] { "Broke Block", "Pokolbin Block" }));

        viewModel.SearchPhrase = "POKOL";
        // An upper-case partial phrase still finds Pokolbin Block.
        await Until(() => Names(viewModel.Locations).SequenceEqual(new[] { "Pokolbin Block" }));
        await viewModel.ClearSearchCommand.ExecuteAsync(null);
        await Until(() => viewModel.Locations.Count == 2);

        // The phenomena filter picks the reading each location shows, and Highest/Lowest sort on it.
        var deltaT = viewModel.PhenomenaFiltersList.First(f => f.PhenomenaId == PhenomenaMappings.DeltaTId);
        // Setting the index is what selects the filter; the view model then reloads each
        // location's shown reading.
        viewModel.SelectedPhenomenaFilterIndex = viewModel.PhenomenaFiltersList.IndexOf(deltaT);
        // Waits until every location shows a delta-T reading with a value; on timeout the second
        // function lists name, phenomena id and value per location.
        await Until(() => viewModel.Locations.All(l => l.LatestReadingPhenomenaId == deltaT.PhenomenaId && l.LatestReadingValue != null),
            () => string.Join(";", viewModel.Locations.Select(l => $"{l.Name}:{l.LatestReadingPhenomenaId}:{l.LatestReadingValue}")));
        // The chosen filter is kept in preferences under this key.
        Assert.Equal(deltaT.PhenomenaId, await app.Preferences.Get<string>("LocationFilterByPhenomenaType"));
        await SelectOrdering(viewModel, PhenomenaSortOrder.Lowest);
        // Lowest must match the values sorted ascending, where OrderBy puts a null first; Highest
        // must match them sorted descending.
        await Until(() => Values(viewModel).SequenceEqual(Values(viewModel).OrderBy(v => v)));
        await SelectOrdering(viewModel, PhenomenaSortOrder.Highest);
        await Until(() => Values(viewModel).SequenceEqual(Values(viewModel).OrderByDescending(v => v)));
    }

    [Fact]
    public async Task Sop_config_shows_read_only_then_edits_a_date_and_saves_it_to_the_server()
    {
        var manager = new StandardOperatingProceduresManager(app.Cache, app.Http, app.Diagnostics);
        var viewModel = new RecommendationConfigViewModel(app.Navigation, app.Container, manager);
        await viewModel.OnNavigatedToAsync(new NavigationParameters());

        // Loading finishes within the awaited navigation call here, so no polling is needed.
        Assert.Equal(SopConfigData.Loaded, viewModel.DataAvailabilityState);
        Assert.Equal("Downy Mildew", viewModel.RecommendationTitle);
        Assert.Equal(new[] { "Broke Block", "Pokolbin Block" }, viewModel.SopConfigs.Select(l => l.Name).OrderBy(n => n));
        var pokolbin = viewModel.SopConfigs.Single(l => l.Name == "Pokolbin Block");
        // Outside edit mode the picker command leaves the picker closed.
        await viewModel.OpenDatePickerCommand.ExecuteAsync(pokolbin);
        Assert.False(pokolbin.IsDatePickerOpen);

        ((ICommand)viewModel.ShowEditModeCommand).Execute(null);
        Assert.True(viewModel.IsEditMode);
        // Looked up again after edit mode is turned on, so the checks use the entry the list holds
        // in edit mode.
        pokolbin = viewModel.SopConfigs.Single(l => l.Name == "Pokolbin Block");
        Assert.True(pokolbin.IsEditMode);
        await viewModel.OpenDatePickerCommand.ExecuteAsync(pokolbin);
        Assert.True(pokolbin.IsDatePickerOpen);
        // Picking a date closes the picker.
        viewModel.SetSopDate(pokolbin, new DateTime(2024, 9, 1));
        Assert.False(pokolbin.IsDatePickerOpen);

        // Saving leaves edit mode on the view model and on each entry, and must track no error.
        await viewModel.UpdateSopConfigsCommand.ExecuteAsync(null);
        Assert.False(viewModel.IsEditMode);
        Assert.All(viewModel.SopConfigs, l => Assert.False(l.IsEditMode));
        Assert.Empty(app.Diagnostics.Errors);

        // A new view model on the same manager reads the configs again: Pokolbin's date comes back
        // as "2024-09-01", while Broke keeps its own date.
        var reopened = new RecommendationConfigViewModel(app.Navigation, app.Container, manager);
        await reopened.OnNavigatedToAsync(new NavigationParameters());
        Assert.Equal("2024-09-01", reopened.SopConfigs.Single(l => l.Name == "Pokolbin Block").SopDate);
        Assert.NotEqual("2024-09-01", reopened.SopConfigs.Single(l => l.Name == "Broke Block").SopDate);
    }

    [Fact]
    public async Task A_recommendations_refresh_that_fails_clears_the_grid_the_tab_shows()
    {
        // A server of its own, so stopping it later leaves the shared server running.
        var down = new FarmApiServer();
        var stack = new CoreStack(down.BaseUrl);
        var viewModel = new RecommendationViewModel(new StandardOperatingProceduresManager(stack.Cache, stack.Http, stack.Diagnostics), new EventAggregator(),
            stack.Navigation, null, stack.Dialogs, new Online(), new InlineDevice(), new RecommendationsProcessor(stack.UserData, stack.Diagnostics), stack.Container, null, null, null);
        await viewModel.LoadData();
        // A good load fills the grid: 8 header items and 3 procedure rows.
        Assert.Equal(8, viewModel.HeaderItems.Count);
        Assert.Equal(3, viewModel.StandardOperatingProceduresChildren.Count);

        down.Dispose();
        ((ICommand)viewModel.RefreshChartsCommand).Execute(null);
        await Until(() => !viewModel.IsRefreshing);

        // A failed refresh empties the header and rows rather than keeping stale ones, and shows
        // the error.
        Assert.Empty(viewModel.HeaderItems);
        Assert.Empty(viewModel.StandardOperatingProceduresChildren);
        Assert.True(viewModel.IsRecommendationErrorVisible);
    }

    [Fact]
    public async Task Seven_day_charts_end_in_a_load_error_when_every_reading_request_fails()
    {
        // Site and location must be known first, as the charts read them from the user-data
        // manager.
        Assert.True(await app.UserData.EnsureSiteDetailsAvailable() && await app.UserData.EnsureLocationAvailable());
        // The readings manager points at an address where no harness server listens, so every
        // reading request fails.
        var unreachable = new GrowingConditionsManager(new ApiClient("http://127.0.0.1:9"), app.Diagnostics, new PhenomenaTransformationService(), app.Cache, new InternalRestService());
        var unitDetails = new UnitDetailsManager(new UnitDetailsService());
        var past = new GrowingConditionsPastSevenDaysChart(app.Translate, unreachable, app.Diagnostics, app.UserData, new EventAggregator(),
            new GrowingConditionsDataStore(), new TimeZoneService(app.Diagnostics), unitDetails, app.Preferences, new InlineDevice(), app.Dialogs);
        // The next-seven-days chart takes the device service and unit details in a different
        // argument order than the past chart.
        var next = new GrowingConditionsNextSevenDaysChart(app.Translate, unreachable, app.Diagnostics, app.UserData, new EventAggregator(),
            new GrowingConditionsDataStore(), new TimeZoneService(app.Diagnostics), new InlineDevice(), unitDetails, app.Preferences, app.Dialogs);

        await past.LoadData();
        await next.LoadData();

        // Both charts must end in LoadError; on timeout the message shows the state each reached.
        await Until(() => past.ChartsDataAvailability == ChartsData.LoadError && next.ChartsDataAvailability == ChartsData.LoadError,
            () => $"past {past.ChartsDataAvailability}, next {next.ChartsDataAvailability}");
    }

    /// <summary>
    /// Names per item, in list order, so callers can compare sequences.
    /// </summary>
    private static List<string> Names(IEnumerable<Site> sites) => sites.Select(s => s.Name).ToList();

    private static List<string> Names(IEnumerable<Core.Models.Locations.WeatherLocation> locations) => locations.Select(l => l.Name).ToList();

    /// <summary>
    /// Nullable values, so a location without a reading still takes part in the sort checks.
    /// </summary>
    private static List<decimal?> Values(LocationsViewModel viewModel) => viewModel.Locations.Select(l => l.LatestReadingValue).ToList();

    private async Task SelectOrdering(LocationsViewModel viewModel, PhenomenaSortOrder order)
    {
        // Selects the ordering by the index of its option in the list, which is how the view
        // model's selection is driven.
        viewModel.SelectedOrderingFilterIndex = viewModel.PhenomenaOrderingsList.IndexOf(viewModel.PhenomenaOrderingsList.First(o => o.Type == order));
        // Waits until the view model reports the new ordering as selected, so later checks see it
        // applied.
        await Until(() => viewModel.SelectedOrderingFilter.Type == order);
    }

    /// <summary>
    /// Polls up to 200 times, 50 ms apart, about 10 seconds in all, and then asserts once more so a
    /// late success still passes.
    /// </summary>
    private async Task Until(Func<bool> condition, Func<string> state = null)
    {
        for (var i = 0; i < 200 && !condition(); i++)
        {
            await Task.Delay(50);
        }

        // The failure message joins the optional state text with every tracked error and alert;
        // Concat<object> merges exceptions and strings into one sequence.
        Assert.True(condition(), state?.Invoke() + string.Join("\n", app.Diagnostics.Errors.Concat<object>(app.Dialogs.Alerts)));
    }

    /// <summary>The app's services as PrismStartup joins them, with the API at the local server.</summary>
    private sealed class CoreStack
    {
        /// <summary>
        /// Property initializers run before this body, so Diagnostics, Preferences, Translate and
        /// Dialogs already exist when passed below.
        /// </summary>
        public CoreStack(string baseUrl)
        {
            // Every service built here shares this one client and this one cache.
            Http = new ApiClient(baseUrl);
            Cache = new CacheService(new FixedVersion());
            // The user-data manager holds the selected site and weather location that the tests
            // read and that site selection changes.
            UserData = new UserDataManager(Http, Diagnostics, Preferences, new TimeZoneService(Diagnostics), Translate, new SessionManager(),
                Cache, new InternalRestService(), null);
            // The service container given to every view model carries the user data, preferences
            // and recording services, with the connection monitor doing nothing.
            Container = new BaseViewModelServiceContainer(new EventAggregator(), null, null, Dialogs, Diagnostics, new NoConnectionMonitor(),
                new InlineDevice(), UserData, null, new TimeZoneService(Diagnostics), Preferences, Translate, new FixedVersion(), null);
        }

        public ApiClient Http { get; }
        public CacheService Cache { get; }
        public UserDataManager UserData { get; }
        public BaseViewModelServiceContainer Container { get; }
        public RecordingNavigation Navigation { get; } = new();
        public RecordingDiagnostics Diagnostics { get; } = new();
        public RecordingDialogs Dialogs { get; } = new();
        public MemoryPreferences Preferences { get; } = new();
        public KeyTranslations Translate { get; } = new();
    }

    private sealed class ApiClient(string baseUrl) : IGlobalApiAuthenticatedHttpClientService
    {
        /// <summary>
        /// A client with only a base address, so requests reach the local server with no
        /// authentication header.
        /// </summary>
        public HttpClient AuthenticatedHttpClient { get; } = new() { BaseAddress = new Uri(baseUrl) };
    }

    private sealed class FixedVersion : IVersionService
    {
        public string CurrentVersion => "1.0.0.0";
        public string CurrentBuild => "1";
    }

    private sealed class KeyTranslations : ITranslateService
    {
        /// <summary>
        /// Returns the key unchanged, so any text the view models translate stays as its key.
        /// </summary>
        public string GetTranslatedString(string key) => key;
    }

    private sealed class NoConnectionMonitor : Core.Managers.Interfaces.IConnectionStatusManager
    {
        public void StartMonitoring() { }
        public void StopMonitoring() { }
    }

    private sealed class Online : IConnectivityService
    {
        /// <summary>
        /// Subscribing does nothing, so connectivity never changes and the service always reports
        /// online.
        /// </summary>
        public event EventHandler<Microsoft.Maui.Networking.ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
        public bool HasInternetConnection => true;
    }

    private sealed class InlineDevice : ICustomDeviceService
    {
        /// <summary>
        /// Each overload runs the action at once on the caller's thread, so work sent to the main
        /// thread finishes inside the awaited call.
        /// </summary>
        public async Task BeginInvokeOnMainThreadAsync(Func<Task> action) => await action();
        public void BeginInvokeOnMainThreadAsync(Action action) => action();
        public Task<TResult> BeginInvokeOnMainThreadAsync<TResult>(Func<Task<TResult>> action) => action();
    }

    private sealed class RecordingDiagnostics : IDiagnosticsService
    {
        public List<Exception> Errors { get; } = new();
        /// <summary>
        /// Errors are added under a lock, so reports from background work don't collide while being
        /// recorded.
        /// </summary>
        public void TrackError(Exception exception, IDictionary<string, string> properties = null) { lock (Errors) Errors.Add(exception); }
        public void TrackEvent(string eventName, IDictionary<string, string> properties = null) { }
    }

    private sealed class RecordingDialogs : IInAppDialogService
    {
        public List<string> Alerts { get; } = new();
        public bool IsLoading => false;
        /// <summary>
        /// Alerts are recorded for failure messages; confirmations always answer yes and the
        /// loading dialog does nothing.
        /// </summary>
        public Task AlertDialog(string message, string title = null) { lock (Alerts) Alerts.Add(message); return Task.CompletedTask; }
        public Task<bool> ConfirmDialog(string message, string title = null, string ok = "Ok", string cancel = "Cancel") => Task.FromResult(true);
        public Task ShowLoadingDialog(string title) => Task.CompletedTask;
        public Task HideLoadingDialog() => Task.CompletedTask;
        public void ShowToast(string message, TimeSpan duration, System.Drawing.Color textColor, System.Drawing.Color backgroundColor, Acr.UserDialogs.ToastAction action = null) { }
    }

    private sealed class RecordingNavigation : INavigationService
    {
        /// <summary>
        /// Each GoBack records its parameters, and each NavigateAsync records its target.
        /// </summary>
        public List<INavigationParameters> Back { get; } = new();
        public List<Uri> Forward { get; } = new();

        public Task<INavigationResult> NavigateAsync(Uri uri, INavigationParameters parameters)
        {
            Forward.Add(uri);
            return Task.FromResult<INavigationResult>(new Done());
        }

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters)
        {
            // A null is stored as empty parameters, so tests can read values from the recorded
            // entry without a null check.
            Back.Add(parameters ?? new NavigationParameters());
            return Task.FromResult<INavigationResult>(new Done());
        }

        private sealed class Done : INavigationResult
        {
            /// <summary>
            /// Every recorded navigation reports success with no exception.
            /// </summary>
            public bool Success => true;
            public Exception Exception => null;
        }
    }

    /// <summary>Device preferences kept in memory, as values of any type by key.</summary>
    private sealed class MemoryPreferences : IPreferenceService
    {
        /// <summary>
        /// One dictionary holds every kind of value, so any getter can read what any setter wrote,
        /// as long as the type matches.
        /// </summary>
        private readonly Dictionary<string, object> values = new();

        private Task<T> Read<T>(string key, T fallback)
        {
            // Gives the stored value only if it has type T, else the fallback: after SetInt("k",
            // 3), GetString("k", "x") returns "x".
            lock (values) return Task.FromResult(values.TryGetValue(key, out var value) && value is T typed ? typed : fallback);
        }

        private Task<bool> Write(string key, object value)
        {
            lock (values) values[key] = value;
            return Task.FromResult(true);
        }

        /// <summary>
        /// Get falls back to default(T), so a missing string gives null and a missing int gives 0.
        /// </summary>
        public Task<T> Get<T>(string key) => Read(key, default(T));
        /// <summary>
        /// The user-id flag is ignored: keys are stored exactly as given.
        /// </summary>
        public Task<bool> GetBoolean(string key, bool defaultValue, bool utilizeUserIdInKey = true) => Read(key, defaultValue);
        public Task<DateTime> GetDate(string key, DateTime defaultValue) => Read(key, defaultValue);
        public Task<int> GetInt(string key, int defaultValue) => Read(key, defaultValue);
        public Task<string> GetSecureString(string key) => Read<string>(key, null);
        public Task<string> GetString(string key, string defaultValue) => Read(key, defaultValue);
        /// <summary>
        /// Returns whether the key was present; Remove and RemoveSecureString go through it, and
        /// RemoveSecureString discards the result.
        /// </summary>
        public Task<bool> Invalidate(string key) { lock (values) return Task.FromResult(values.Remove(key)); }
        public Task<bool> Remove(string key) => Invalidate(key);
        public void RemoveSecureString(string key) => Invalidate(key);
        public Task<bool> Set<T>(string key, T value) => Write(key, value);
        public Task<bool> SetBoolean(string key, bool value, bool utilizeUserIdInKey = true) => Write(key, value);
        public Task<bool> SetDate(string key, DateTime value) => Write(key, value);
        public Task<bool> SetInt(string key, int value) => Write(key, value);
        public Task<bool> SetSecureString(string key, string value) => Write(key, value);
        public Task<bool> SetString(string key, string value) => Write(key, value);
    }
}
