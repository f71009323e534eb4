/*
 * Exchanges a refresh token string for RefreshTokenResponseData, returned in a Task.
 */
using System.Threading.Tasks;
using CybeTra.Core.Models.API.ResponseData;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IRefreshTokenService
    {
        Task<RefreshTokenResponseData> RefreshToken(string refreshToken);
    }
}
