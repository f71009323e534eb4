/*
 * Wraps a SwitchSiteStatus and overrides Success so it is true only when the status is
 * SwitchSiteStatus.Success.
 */
using CybeTra.Core.Common.Results;

namespace CybeTra.Core.Models.Results;

public class SwitchSiteResult : BaseResultData<SwitchSiteStatus>
{
    #region Constructors

    public SwitchSiteResult(SwitchSiteStatus result) : base(result)
    {
    }

    #endregion

    #region Public Properties

    public override bool Success => Data == SwitchSiteStatus.Success;

    #endregion
}
