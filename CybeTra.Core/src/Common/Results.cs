/*
 * Outcome codes for a site switch, with Success as the zero value.
 */
namespace CybeTra.Core.Common.Results
{
    public enum SwitchSiteStatus
    {
        Success,
        ApiRetrievalIssue,
        NoNodesAssociation
    }
}
