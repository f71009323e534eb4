/*
 * BaseResult subtype with no members of its own beyond passing the success flag and errors to the
 * base constructor.
 */
using CybeTra.Core.Common.Results;

namespace CybeTra.Core.Models.Results;

public class UpdateSelectedLocationResult : BaseResult
{
    #region Constructors

    public UpdateSelectedLocationResult(bool success = false, params string[] errors) : base(success, errors)
    {
    }

    #endregion
}
