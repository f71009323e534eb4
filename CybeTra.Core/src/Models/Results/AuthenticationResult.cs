/*
 * Extends BaseResult with a UserCanceled flag, so callers can tell cancellation apart from other
 * unsuccessful results.
 */
namespace CybeTra.Core.Models.Results;

public class AuthenticationResult : BaseResult
{
    #region Constructors

    public AuthenticationResult(bool success = false, params string[] errors) : base(success, errors)
    {
    }

    #endregion

    #region Public Properties

    public bool UserCanceled { get; set; }

    #endregion
}
