/*
 * Exchanges a refresh token for new tokens. It POSTs a JSON body with the token, the configured
 * client id and grant type "refresh_token" to the configured refresh URL. The response is then
 * passed to the inherited DeserializeJsonResponse, which decides what a non-success reply becomes.
 */
using Newtonsoft.Json;
using CybeTra.Core.Models.API.RequestData;
using CybeTra.Core.Models.API.ResponseData;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Services;

public class RefreshTokenService : BaseApiService, IRefreshTokenService
{
    private readonly IAppConfigService appConfigService;
    private readonly IDiagnosticsService diagnosticsService;
    private readonly HttpClient httpClient;

    public RefreshTokenService(
        IDiagnosticsService diagnosticsService,
        IAppConfigService appConfigService)
    {
        this.diagnosticsService = diagnosticsService;
        this.appConfigService = appConfigService;

        // One HttpClient is created per service instance and reused for every refresh call.
        this.httpClient = new HttpClient();
    }

    #region Public Methods

    public async Task<RefreshTokenResponseData?> RefreshToken(string refreshToken)
    {
        // A blank token returns null without any network call.
        if (string.IsNullOrWhiteSpace(refreshToken))
            return null;

        var jsonRequestData = new RefreshTokenRequestData
        {
            RefreshToken = refreshToken,
            ClientId = this.appConfigService.Auth0ClientId,
            GrantType = "refresh_token"
        };

        var serializedJsonRequestData = JsonConvert.SerializeObject(jsonRequestData);
        var jsonStringContent = new StringContent(serializedJsonRequestData, System.Text.Encoding.UTF8, "application/json");
        var refreshTokenUrl = this.appConfigService.RefreshTokenUrl;

        // Exceptions from the POST itself are not caught here and reach the caller.
        var response = await this.httpClient.PostAsync(refreshTokenUrl, jsonStringContent);
        var result = await this.DeserializeJsonResponse<RefreshTokenResponseData?>(response, this.diagnosticsService);
        return result;
    }

    #endregion Public Methods
}
