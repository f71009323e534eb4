using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Extensions
{
    public static class ObservableExtensions
    {
        /// <summary>
        /// Subscribes until the token is cancelled; an error ends the sequence and is reported.
        /// </summary>
        public static void Subscribe<T>(this IObservable<T> source, Action<T> onNext, IDiagnosticsService diagnosticsService, CancellationToken cancellationToken)
        {
            System.ObservableExtensions.Subscribe(source, onNext, exception => diagnosticsService?.TrackError(exception), cancellationToken);
        }

        /// <summary>
        /// Subscribes until the returned subscription is disposed; an error ends the sequence and is reported.
        /// </summary>
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, IDiagnosticsService diagnosticsService)
        {
            return System.ObservableExtensions.Subscribe(source, onNext, exception => diagnosticsService?.TrackError(exception));
        }
    }
}
