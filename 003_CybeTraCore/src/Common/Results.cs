namespace CybeTra.Core.Common;

public static class Results
{
    /// <summary>
    /// Success is first, so an uninitialised status reads as Success.
    /// </summary>
    public enum SwitchSiteStatus
    {
        Success,
        ApiRetrievalIssue,
        NoNodesAssociation
    }
}
