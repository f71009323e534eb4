/*
 * Result that carries a payload and computes Success from it. It calls the base constructor with
 * no arguments, so the base flag is always false and unused.
 */
namespace CybeTra.Core.Models.Results;

public class BaseResultData<TData> : BaseResult
{
    #region Constructors

    public BaseResultData(TData data) : base()
    {
        Data = data;
    }

    #endregion

    #region Public Properties

    public TData Data { get; }

    public override bool Success
    {
        get
        {
            // Only a string payload with non-whitespace text counts as success. Any other TData
            // reports false unless a subclass overrides Success.
            if (Data is string text && !string.IsNullOrWhiteSpace(text))
            {
                return true;
            }

            return false;
        }
    }

    #endregion
}
