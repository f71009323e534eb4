using System;
using CybeTra.Core.Common;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Services
{
    public class AppConfigService: IAppConfigService
    {
        #region Const

        private const string Https = "https://";

        #endregion
        #region Public properties

        public string AppCenterSecret => Environment.AppCenterSecret;

        public string Auth0ClientId => Environment.Auth0ClientId;

        public string XApiKey => Environment.XApiKey;

        public string EnvironmentName => Environment.Name;

        public string GlobalApiBaseUrl => apiBaseUrl ?? Https + GlobalApiDomain;

        public string GlobalApiDomain => Environment.GlobalApiDomain;

        public string MapsApiKey => Environment.GoogleMapsApiKey;

        public string RefreshTokenUrl => Auth0BaseUrl + "/oauth/token";

        public string Auth0BaseUrl => apiBaseUrl ?? Https + Auth0Domain;

        public string Auth0Domain => Environment.Auth0Domain;

        public string AppInsightsConnectionString => Environment.AppInsightsConnectionString;

        #endregion
        #region Private properties

        /// <summary>
        /// This property hides System.Environment inside this class, which is why the enum and the
        /// variable lookup are written with full namespaces.
        /// </summary>
        private IEnvironment Environment { get; set; }

        #endregion
        #region Private fields

        private CybeTra.Core.Common.Environment appEnvironment;

        /// <summary>
        /// CYBETRA_API_BASE_URL, read once at construction: when set (e.g. http://127.0.0.1:5080)
        /// it replaces the API base URL and the Auth0 domain's URLs (sign-in and token refresh).
        /// </summary>
        private readonly string apiBaseUrl = System.Environment.GetEnvironmentVariable("CYBETRA_API_BASE_URL")?.TrimEnd('/');

        #endregion
        #region Constructors

        public AppConfigService()
        {
            // Environment is still null here, so SwitchEnvironment does not take its early return
            // and creates a ProdEnvironment.
            appEnvironment = CybeTra.Core.Common.Environment.Prod;
            SwitchEnvironment(appEnvironment);
        }

        #endregion
        #region Public methods

        public void SwitchEnvironment(CybeTra.Core.Common.Environment environment)
        {
            // Skips work only when the same value is asked for and an environment already exists;
            // any real switch builds a new environment object.
            if (appEnvironment == environment && Environment != null)
            {
                return;
            }

            switch (environment)
            {
                case CybeTra.Core.Common.Environment.Dev:
                    Environment = new Environments.DevEnvironment();
                    break;
                case CybeTra.Core.Common.Environment.Sit:
                    Environment = new Environments.SitEnvironment();
                    break;
                case CybeTra.Core.Common.Environment.Uat:
                    Environment = new Environments.UatEnvironment();
                    break;
                case CybeTra.Core.Common.Environment.Prod:
                    Environment = new Environments.ProdEnvironment();
                    break;
            }
            appEnvironment = environment;
        }

        #endregion
    }
}
