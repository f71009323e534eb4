/*
 * Bindable location entry inside a procedure parameter. Its SopDate is stored under the JSON name
 * value.
 */
using Newtonsoft.Json;
using Prism.Mvvm;

namespace CybeTra.Core.Models.StandardOperatingProcedures;

public class StandardOperatingProceduresConfigLocation : BindableBase
{
    #region Private Members

    private bool isDatePickerOpen;
    private string sopDate;

    #endregion

    #region Public Properties

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("value")]
    public string SopDate
    {
        get => sopDate;
        // SetProperty stores the value and raises property change notification only when the value
        // actually differs, so bound views refresh on date edits.
        set => SetProperty(ref sopDate, value);
    }

    /// <summary>
    /// Kept out of JSON and raises no change notification. IsDatePickerOpen, by contrast, has no
    /// JsonIgnore, so Newtonsoft serializes it under its own name.
    /// </summary>
    [JsonIgnore]
    public bool IsEditMode { get; set; }

    public bool IsDatePickerOpen
    {
        get => isDatePickerOpen;
        set => SetProperty(ref isDatePickerOpen, value);
    }    
    
    #endregion
}
