/*
 * Sign-in contract; SignIn's tryRefreshingToken flag defaults to true, so a plain SignIn() passes
 * true, and IsAuthenticating is read-only.
 */
using System.Threading.Tasks;
using CybeTra.Core.Models.Results;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IAuthenticationService
    {
        bool IsAuthenticating { get; }

        Task<AuthenticationResult> SignIn(bool tryRefreshingToken = true);

        Task<bool> SignOut();

        Task<bool> RefreshToken();

        Task<bool> UserSignedIn();
    }
}
