/*
 * The site's time zone id and offset, with an async Ensure method that returns a bool success
 * flag.
 */
using System;
using System.Threading.Tasks;

namespace CybeTra.Core.ViewModels.Interfaces
{
    public interface ISiteDetailsAware
    {
        string SiteTimeZoneId { get; }

        TimeSpan SiteTimeZoneOffset { get; }

        Task<bool> EnsureSiteTimeZoneAvailable();
    }
}
