/*
 * Holds the current access token and manages cached tokens; CacheTokens stores an access token, a
 * refresh token and a user id, and reports success as a bool.
 */
using System.Security.Claims;
using System.Threading.Tasks;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IAuthenticationCacheService
    {
        string AccessToken { get; }

        Task<bool> CacheTokens(string accessToken, string refreshToken, string userId);

        void InvalidateAccessToken();
        
        bool InvalidateCachedData();

        Task<bool> RefreshToken();

        Task<bool> UserSignedIn();
    }
}
