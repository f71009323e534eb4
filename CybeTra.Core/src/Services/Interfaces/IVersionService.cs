namespace CybeTra.Core.Services.Interfaces
{
    public interface IVersionService
    {
        /// <summary>
        /// Gets the version string of the current app.
        /// </summary>
        string CurrentVersion { get; }

        /// <summary>
        /// Gets the build string of the current app.
        /// </summary>
        string CurrentBuild { get; }
    }
}
