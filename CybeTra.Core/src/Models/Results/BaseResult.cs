/*
 * Immutable success flag plus error messages. With no arguments it reports failure and holds an
 * empty error array.
 */
namespace CybeTra.Core.Models.Results;

public class BaseResult
{
    #region Constructors

    public BaseResult(bool success = false, params string[] errors)
    {
        Success = success;
        Errors = errors;
    }

    #endregion

    #region Public Properties

    public string[] Errors { get; }

    public virtual bool Success { get; }

    #endregion
}
