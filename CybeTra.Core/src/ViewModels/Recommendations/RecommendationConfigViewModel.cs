using Prism.Commands;
using Prism.Navigation;
using CybeTra.Core.Commands;
using CybeTra.Core.Common.VisualStates.StandardOperatingProceduresHourlyData;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures;
using CybeTra.Core.Models.StandardOperatingProcedures;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.ViewModels.Recommendations;

/// <summary>
/// Shows the standard operating procedures configuration of the selected location's stream group
/// (a date per location), and lets the editable dates be changed and saved.
/// </summary>
public class RecommendationConfigViewModel : SOPConfigItemPageViewModel
{
    private readonly IStandardOperatingProceduresManager standardOperatingProceduresManager;
    private StandardOperatingProceduresConfigResponse sopConfigResponse;
    private StandardOperatingProceduresConfig sopConfig;
    private string psgId;
    private string sopName;
    private string recommendationTitle;
    private bool isEditMode;
    private List<StandardOperatingProceduresConfigLocation> sopConfigs = new();
    private DataAvailability dataAvailabilityState = DataAvailability.Loading;
    private DelegateCommand showEditModeCommand;
    private DelegateAsyncCommand updateSopConfigsCommand;
    private DelegateAsyncCommand refreshDataCommand;

    public RecommendationConfigViewModel(INavigationService navigationService,
        IBaseViewModelServiceContainer baseViewModelServiceContainer,
        IStandardOperatingProceduresManager standardOperatingProceduresManager)
        : base(navigationService, baseViewModelServiceContainer)
    {
        this.standardOperatingProceduresManager = standardOperatingProceduresManager;
    }

    public string RecommendationTitle
    {
        get => recommendationTitle;
        set => SetProperty(ref recommendationTitle, value);
    }

    public List<StandardOperatingProceduresConfigLocation> SopConfigs
    {
        get => sopConfigs;
        set => SetProperty(ref sopConfigs, value);
    }

    public bool IsEditMode
    {
        get => isEditMode;
        set => SetProperty(ref isEditMode, value);
    }

    public DataAvailability DataAvailabilityState
    {
        get => dataAvailabilityState;
        set => SetProperty(ref dataAvailabilityState, value);
    }

    public DelegateCommand ShowEditModeCommand => showEditModeCommand ??= new DelegateCommand(() => SetEditMode(true));

    public DelegateAsyncCommand UpdateSopConfigsCommand => updateSopConfigsCommand ??= new DelegateAsyncCommand(ExecuteUpdateSopConfigsCommand);

    public DelegateAsyncCommand RefreshDataCommand => refreshDataCommand ??= new DelegateAsyncCommand(LoadData);

    public override async Task OnNavigatedToAsync(INavigationParameters parameters)
    {
        await base.OnNavigatedToAsync(parameters);
        parameters.TryGetValue("SopName", out sopName);
        await LoadData();
    }

    /// <summary>
    /// Loads the configuration of the location's last stream group, as the recommendations tab
    /// does for the rules; the one named by the rules info page, or else the first, is shown.
    /// </summary>
    public async Task LoadData()
    {
        DataAvailabilityState = DataAvailability.Loading;
        IsEditMode = false;

        if (!await UserDataManager.EnsureSiteDetailsAvailable() || !await UserDataManager.EnsureLocationAvailable())
        {
            DataAvailabilityState = DataAvailability.LoadError;
            return;
        }

        psgId = UserDataManager.WeatherLocation?.PhenomenaStreamGroups?.LastOrDefault()?.Id;
        sopConfigResponse = await standardOperatingProceduresManager.RetrieveStandardOperatingProceduresConfig(psgId);
        var configs = sopConfigResponse?.StandardOperatingProceduresConfig;
        sopConfig = configs?.FirstOrDefault(config => config.Name == sopName) ?? configs?.FirstOrDefault();

        if (sopConfig == null)
        {
            DataAvailabilityState = DataAvailability.LoadError;
            return;
        }

        RecommendationTitle = sopConfig.Name;
        SetEditMode(false);
        DataAvailabilityState = DataAvailability.Loaded;
    }

    /// <summary>
    /// Only the locations of parameters marked editable ("true" as text) switch to edit mode. The
    /// list is set anew so the page picks each item's template again.
    /// </summary>
    private void SetEditMode(bool editMode)
    {
        var parameters = sopConfig?.Parameters ?? new List<StandardOperatingProceduresConfigParameters>();

        foreach (var parameter in parameters)
        {
            var editable = string.Equals(parameter.Editable, "true", StringComparison.OrdinalIgnoreCase);

            foreach (var location in parameter.Locations ?? new List<StandardOperatingProceduresConfigLocation>())
            {
                location.IsEditMode = editMode && editable;
                location.IsDatePickerOpen = false;
            }
        }

        IsEditMode = editMode;
        SopConfigs = parameters.SelectMany(parameter => parameter.Locations ?? new List<StandardOperatingProceduresConfigLocation>()).ToList();
    }

    /// <summary>
    /// Sends the whole configuration back with the changed dates; on failure the page stays in edit
    /// mode.
    /// </summary>
    private async Task ExecuteUpdateSopConfigsCommand()
    {
        if (sopConfigResponse == null)
        {
            return;
        }

        if (!await standardOperatingProceduresManager.UpdateStandardOperatingProceduresConfig(psgId, sopConfigResponse))
        {
            await InAppDialogService.AlertDialog(TranslateService.GetTranslatedString("SopConfigUpdateErrorDialogMessage"));
            return;
        }

        SetEditMode(false);
    }
}
