using Microsoft.Maui.ApplicationModel;
using Prism.Navigation;
using CybeTra.Core.Commands;
using CybeTra.Core.Common;
using CybeTra.Core.Models.StandardOperatingProcedures;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.ViewModels.Recommendations;

/// <summary>
/// What the items of a configuration page use: the date picker of each location and the support
/// contacts.
/// </summary>
public class SOPConfigItemPageViewModel : BaseViewModel
{
    /// <summary>
    /// Dates are sent back to the service in this form.
    /// </summary>
    public const string SopDateFormat = "yyyy-MM-dd";

    private DelegateAsyncCommand<StandardOperatingProceduresConfigLocation> openDatePickerCommand;
    private DelegateAsyncCommand showContactsCommand;

    public SOPConfigItemPageViewModel(INavigationService navigationService,
        IBaseViewModelServiceContainer baseViewModelServiceContainer)
        : base(navigationService, baseViewModelServiceContainer)
    {
    }

    public DelegateAsyncCommand<StandardOperatingProceduresConfigLocation> OpenDatePickerCommand =>
        openDatePickerCommand ??= new DelegateAsyncCommand<StandardOperatingProceduresConfigLocation>(ExecuteOpenDatePickerCommand);

    public DelegateAsyncCommand ShowContactsCommand => showContactsCommand ??= new DelegateAsyncCommand(ExecuteShowContactsCommand);

    /// <summary>
    /// Takes the date confirmed in a location's picker and closes the picker.
    /// </summary>
    public void SetSopDate(StandardOperatingProceduresConfigLocation location, DateTime date)
    {
        if (location == null)
        {
            return;
        }

        location.SopDate = date.ToString(SopDateFormat, System.Globalization.CultureInfo.InvariantCulture);
        location.IsDatePickerOpen = false;
    }

    /// <summary>
    /// Only a location in edit mode opens its picker.
    /// </summary>
    private Task ExecuteOpenDatePickerCommand(StandardOperatingProceduresConfigLocation location)
    {
        if (location?.IsEditMode == true)
        {
            location.IsDatePickerOpen = true;
        }

        return Task.CompletedTask;
    }

    private async Task ExecuteShowContactsCommand()
    {
        try
        {
            await Browser.OpenAsync(new Uri(Constants.YieldSupportPage));
        }
        catch (Exception exception)
        {
            DiagnosticsService.TrackError(exception);
        }
    }
}
