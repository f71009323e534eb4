// Stand-in for Prism (Prism.Maui): navigation parameters, results, the aware interfaces and the navigation request context, written from the project's callers.
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace Prism.Navigation
{
    public enum NavigationMode
    {
        New,
        Back
    }

    public enum NavigationRequestType
    {
        Navigate,
        GoBack
    }

    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);

        bool ContainsKey(string key);

        T GetValue<T>(string key);

        bool TryGetValue<T>(string key, out T value);
    }

    /// <summary>
    /// Keys and values given by the caller and by the query string of the navigated segment
    /// ("Page?key=value&amp;key=value"; a key may repeat). Query-string values are text and are
    /// converted to the type asked for.
    /// </summary>
    public class NavigationParameters : INavigationParameters
    {
        private readonly List<KeyValuePair<string, object>> entries = new();

        public NavigationParameters()
        {
        }

        internal NavigationParameters(string query)
        {
            if (string.IsNullOrEmpty(query))
            {
                return;
            }

            foreach (var pair in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var separator = pair.IndexOf('=');
                var key = separator < 0 ? pair : pair.Substring(0, separator);
                var value = separator < 0 ? null : pair.Substring(separator + 1);
                entries.Add(new KeyValuePair<string, object>(Uri.UnescapeDataString(key), value == null ? null : Uri.UnescapeDataString(value)));
            }
        }

        internal NavigationMode NavigationMode { get; set; } = NavigationMode.New;

        public void Add(string key, object value) => entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => entries.Any(e => e.Key == key);

        public T GetValue<T>(string key) => TryGetValue(key, out T value) ? value : default;

        public bool TryGetValue<T>(string key, out T value)
        {
            foreach (var entry in entries)
            {
                if (entry.Key == key && TryConvert(entry.Value, out value))
                {
                    return true;
                }
            }

            value = default;
            return false;
        }

        internal IEnumerable<string> GetValues(string key) => entries.Where(e => e.Key == key).Select(e => e.Value as string).Where(v => v != null);

        /// <summary>A copy of these parameters with the entries of <paramref name="other"/> added and the given mode.</summary>
        internal NavigationParameters With(IEnumerable<KeyValuePair<string, object>> other, NavigationMode mode)
        {
            var copy = new NavigationParameters { NavigationMode = mode };
            copy.entries.AddRange(entries);
            if (other != null)
            {
                copy.entries.AddRange(other);
            }

            return copy;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private static bool TryConvert<T>(object raw, out T value)
        {
            if (raw is T typed)
            {
                value = typed;
                return true;
            }

            if (raw == null)
            {
                value = default;
                return default(T) == null;
            }

            if (raw is string text)
            {
                var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                try
                {
                    object converted = target.IsEnum
                        ? Enum.Parse(target, text, true)
                        : TypeDescriptor.GetConverter(target).ConvertFromString(null, CultureInfo.InvariantCulture, text);
                    value = (T)converted;
                    return true;
                }
                catch (Exception exception) when (exception is FormatException || exception is NotSupportedException
                    || exception is ArgumentException || exception is InvalidCastException || exception is OverflowException)
                {
                }
            }

            value = default;
            return false;
        }
    }

    public static class NavigationParametersExtensions
    {
        public static NavigationMode GetNavigationMode(this INavigationParameters parameters)
        {
            // A parameters object that is not this stub's NavigationParameters gives New here,
            // unlike Prism, which throws when the navigation mode is not among the parameters.
            return (parameters as NavigationParameters)?.NavigationMode ?? NavigationMode.New;
        }
    }

    public interface INavigationResult
    {
        bool Success { get; }

        Exception Exception { get; }
    }

    internal sealed class NavigationResult : INavigationResult
    {
        public NavigationResult(Exception exception = null) => Exception = exception;

        public bool Success => Exception == null;

        public Exception Exception { get; }
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware
    {
        /// <summary>Called with the navigation's parameters before <see cref="INavigatedAware.OnNavigatedTo"/>.</summary>
        void OnNavigatingTo(INavigationParameters parameters)
        {
        }
    }

    /// <summary>What the global navigation observers are told about each navigation request.</summary>
    public sealed class NavigationRequestContext
    {
        internal NavigationRequestContext(NavigationRequestType type, INavigationResult result)
        {
            Type = type;
            Result = result;
        }

        public NavigationRequestType Type { get; }

        public INavigationResult Result { get; }

        public bool Cancelled => Result?.Exception is OperationCanceledException;
    }

    /// <summary>Every navigation request, as it completes, to the observers added through the app builder.</summary>
    internal sealed class NavigationObserverHub : IObservable<NavigationRequestContext>
    {
        private readonly List<IObserver<NavigationRequestContext>> observers = new();

        public IDisposable Subscribe(IObserver<NavigationRequestContext> observer)
        {
            lock (observers)
            {
                observers.Add(observer);
            }

            return new Unsubscriber(this, observer);
        }

        public void Report(NavigationRequestContext context)
        {
            IObserver<NavigationRequestContext>[] current;
            lock (observers)
            {
                current = observers.ToArray();
            }

            foreach (var observer in current)
            {
                try
                {
                    observer.OnNext(context);
                }
                catch (Exception exception)
                {
                    // An observer's fault must not turn the navigation's result into an exception.
                    System.Diagnostics.Trace.WriteLine($"Navigation observer failed: {exception}");
                }
            }
        }

        private sealed class Unsubscriber : IDisposable
        {
            private readonly NavigationObserverHub hub;
            private readonly IObserver<NavigationRequestContext> observer;

            public Unsubscriber(NavigationObserverHub hub, IObserver<NavigationRequestContext> observer)
            {
                this.hub = hub;
                this.observer = observer;
            }

            public void Dispose()
            {
                lock (hub.observers)
                {
                    hub.observers.Remove(observer);
                }
            }
        }
    }
}
