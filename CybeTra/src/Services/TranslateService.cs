using System.Resources;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Services
{
    /// <summary>
    /// Looks strings up in the app's resources (Resx/AppResources.resx); a key with no entry is
    /// returned as it is.
    /// </summary>
    public class TranslateService : ITranslateService
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("CybeTra.Resx.AppResources", typeof(TranslateService).Assembly);

        public static string GetResource(string key)
        {
            return ResourceManager.GetString(key) ?? key;
        }

        public string GetTranslatedString(string key)
        {
            return GetResource(key);
        }
    }
}
