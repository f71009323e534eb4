/*
 * Bindable row model for one rule's 24-hour detail, holding hourly data, conditions and expand and
 * activity state. Its display text is built through ITranslateService.
 */
using Prism.Mvvm;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Models.StandardOperatingProcedures;

public class StandardOperatingProceduresTwentyFourHoursDetailItem : BindableBase
{
    #region Private Members

    private readonly ITranslateService translateService;
    private bool isExpanded;
    private bool isActivity;

    #endregion

    #region Constructors

    public StandardOperatingProceduresTwentyFourHoursDetailItem(ITranslateService translateService)
    {
        this.translateService = translateService;
    }

    #endregion

    #region Public Properties

    public string PhenomenaID { get; set; }

    public string RuleName { get; set; }
    
    public List<HourlyItem> TwentyFourHoursData { get; set; }

    public int TotalIdealSprayingTimeInTwentyFourHours { get; set; }

    /// <summary>
    /// Activity rows pass the rule name, total hours and the translated HourShortText to the
    /// translated template as format arguments 0, 1 and 2. Other rows show RuleName alone. The text
    /// is recomputed on every read.
    /// </summary>
    public string RuleNameAndTotalIdealSprayingTimeDisplayText => IsActivity 
        ? string.Format(translateService.GetTranslatedString("RuleNameAndTotalIdealSprayingTime"), RuleName, TotalIdealSprayingTimeInTwentyFourHours, translateService.GetTranslatedString("HourShortText"))
        : RuleName;

    public bool IsExpanded
    {
        get => isExpanded;
        set => SetProperty(ref isExpanded, value);
    }

    /// <summary>
    /// SetProperty raises a change only for IsActivity itself; the display text above depends on
    /// this flag but gets no notification of its own.
    /// </summary>
    public bool IsActivity
    {
        get => isActivity;
        set => SetProperty(ref isActivity, value);
    }

    public List<ConditionItem> Conditions { get; set; }
    
    #endregion
}
