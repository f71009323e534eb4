/*
 * Fetches readings for one latitude and longitude over a time window through a REST client that is
 * created on first use over the base manager's authenticated HTTP client. Before the request, the
 * start and end times are turned into Unix milliseconds and the frequency into lowercase text.
 * Cancellation reaches the caller as an exception. Any other failure comes back as the empty
 * readings value, so callers get a result object instead of an error.
 */
using System;
using System.Collections.Generic;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.Common;
using CybeTra.Core.Exceptions;
using System.Threading.Tasks;
using System.Threading;

namespace CybeTra.Core.Managers
{
    public class OneEightyDaysManager : BaseManager, IOneEightyDaysManager
    {
        private readonly IDiagnosticsService diagnosticsService;
        private readonly Lazy<IOneEightyDaysService> oneEightyDaysService;
        private readonly ICacheService cacheService;

        public OneEightyDaysManager(
            IGlobalApiAuthenticatedHttpClientService globalApiAuthenticatedHttpClientService,
            IDiagnosticsService diagnosticsService,
            ICacheService cacheService,
            IInternalRestService internalRestService
            )
            : base(globalApiAuthenticatedHttpClientService)
        {
            this.diagnosticsService = diagnosticsService;
            // The Lazy wrapper builds the REST client on the first request, not in the
            // constructor, and then reuses that one instance.
            this.oneEightyDaysService = new Lazy<IOneEightyDaysService>(() => internalRestService.For<IOneEightyDaysService>(AuthenticatedHttpClient));
            this.cacheService = cacheService;
        }

        public async Task<PhenomenaStreamGroupReadings> RetrieveOneEightyDaysReadings(double latitude, double longitude, IReadOnlyCollection<string> phenomenaIds, IReadOnlyCollection<string> unitOfMeasure, DateTimeOffset timeStart, DateTimeOffset timeEnd, PhenomenaStreamReadingFrequency frequency, CancellationToken cancellationToken, string format)
        {
            // Converts to milliseconds since the Unix epoch, so 1970-01-01T00:00:01Z gives 1000
            // whatever the offset attached to the value.
            var timeStartEpoc = timeStart.ToUnixTimeMilliseconds();
            var timeEndEpoc = timeEnd.ToUnixTimeMilliseconds();


            try
            {
                // The frequency is sent as its enum member name in lowercase letters.
                return await this.oneEightyDaysService.Value.RetrieveOneEightyDaysReadings(latitude, longitude, phenomenaIds, unitOfMeasure, timeStartEpoc, timeEndEpoc, frequency.ToString().ToLower(), cancellationToken, format);
            }
            catch (OperationCanceledException)
            {
                // Rethrowing keeps a cancelled request from being reported as a window with no
                // readings.
                throw;
            }
            catch (Exception)
            {
                // Every other exception is swallowed, so callers cannot tell a failed request from
                // an empty result.
                return PhenomenaStreamGroupReadings.Empty;
            }
        }
    }
}
