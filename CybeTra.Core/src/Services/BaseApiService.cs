/*
 * Gives API service classes one helper that reads a response body as a string and turns it into a
 * typed object with Newtonsoft.Json.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CybeTra.Core.Models;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Services
{
    public class BaseApiService
    {
        #region Protected Methods

        protected async Task<TData> DeserializeJsonResponse<TData>(HttpResponseMessage responseMessage,
            IDiagnosticsService diagnosticsService)
        {
            // A null response, a failed status or missing content returns default, such as null
            // for a class or 0 for int; parse errors are logged and return the same.
            if (!(responseMessage?.IsSuccessStatusCode ?? false) || responseMessage.Content == null)
            {
                return default;
            }

            try
            {
                var responseString = await responseMessage.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<TData>(responseString);
            }
            catch (Exception exception)
            {
                diagnosticsService.TrackError(exception);
            }

            return default;
        }

        #endregion
    }
}
