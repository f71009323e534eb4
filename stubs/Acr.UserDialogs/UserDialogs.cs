// Stand-in for the Acr.UserDialogs package: the dialog service, holding its dialogs, loading state and toast for a host to show and answer.
using Color = System.Drawing.Color;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);

        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);

        void ShowLoading(string title = null);

        void HideLoading();

        IDisposable Toast(ToastConfig config);
    }

    public static class UserDialogs
    {
        private static readonly Lazy<UserDialogsState> instance = new Lazy<UserDialogsState>(() => new UserDialogsState());

        /// <summary>What the app uses to find the current screen (an Android activity on the phone); kept for the host.</summary>
        public static Func<object> TopContextProvider { get; private set; }

        public static void Init(Func<object> topContextProvider)
        {
            TopContextProvider = topContextProvider;
        }

        public static IUserDialogs Instance => instance.Value;

        /// <summary>The same instance with the state a host shows and answers.</summary>
        public static UserDialogsState State => instance.Value;
    }

    /// <summary>An alert or confirm waiting for the user's answer.</summary>
    public class PendingDialog
    {
        private readonly TaskCompletionSource<bool> answer = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        internal PendingDialog(bool isConfirm, string title, string message, string okText, string cancelText)
        {
            IsConfirm = isConfirm;
            Title = title;
            Message = message;
            OkText = okText;
            CancelText = cancelText;
        }

        public bool IsConfirm { get; }
        public string Title { get; }
        public string Message { get; }
        public string OkText { get; }
        /// <summary>Null for an alert (one button).</summary>
        public string CancelText { get; }

        internal Task<bool> Answer => answer.Task;

        internal bool Complete(bool ok) => answer.TrySetResult(ok);

        internal void Cancel() => answer.TrySetCanceled();
    }

    /// <summary>The toast on screen and when it goes away.</summary>
    public class ShownToast
    {
        internal ShownToast(ToastConfig config, DateTimeOffset expiresAt)
        {
            Config = config;
            ExpiresAt = expiresAt;
        }

        public ToastConfig Config { get; }
        public DateTimeOffset ExpiresAt { get; }
        public bool IsVisible => DateTimeOffset.UtcNow < ExpiresAt;
    }

    /// <summary>
    /// Dialogs wait in a queue (the first is the one on screen) until the host answers them with
    /// <see cref="Answer"/>; the loading title and the last toast are kept for the host to show.
    /// </summary>
    public class UserDialogsState : IUserDialogs
    {
        private readonly object gate = new object();
        private readonly List<PendingDialog> dialogs = new List<PendingDialog>();
        private ShownToast toast;

        /// <summary>Raised whenever a dialog, the loading state or the toast changes.</summary>
        public event EventHandler Changed;

        /// <summary>The dialog on screen, or null.</summary>
        public PendingDialog CurrentDialog
        {
            get { lock (gate) return dialogs.Count > 0 ? dialogs[0] : null; }
        }

        /// <summary>The loading indicator's title while it is shown, else null.</summary>
        public string LoadingTitle { get; private set; }

        public bool IsLoading => LoadingTitle != null;

        /// <summary>The last toast while it is still on screen, else null.</summary>
        public ShownToast CurrentToast
        {
            get
            {
                var shown = toast;
                return shown != null && shown.IsVisible ? shown : null;
            }
        }

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null) =>
            Show(new PendingDialog(false, title, message, okText ?? "Ok", null), cancelToken);

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null) =>
            Show(new PendingDialog(true, title, message, okText ?? "Ok", cancelText ?? "Cancel"), cancelToken);

        /// <summary>The user's answer to the dialog on screen: true for its OK button, false for cancel.</summary>
        /// <returns>false when there is no dialog to answer.</returns>
        public bool Answer(bool ok)
        {
            PendingDialog dialog;
            lock (gate)
            {
                if (dialogs.Count == 0) return false;
                dialog = dialogs[0];
                dialogs.RemoveAt(0);
            }
            dialog.Complete(ok || !dialog.IsConfirm);
            OnChanged();
            return true;
        }

        public void ShowLoading(string title = null)
        {
            LoadingTitle = title ?? string.Empty;
            OnChanged();
        }

        public void HideLoading()
        {
            LoadingTitle = null;
            OnChanged();
        }

        public IDisposable Toast(ToastConfig config)
        {
            var shown = new ShownToast(config, DateTimeOffset.UtcNow + (config.Duration ?? ToastConfig.DefaultDuration));
            toast = shown;
            OnChanged();
            return new Dismiss(() =>
            {
                if (Interlocked.CompareExchange(ref toast, null, shown) == shown) OnChanged();
            });
        }

        /// <summary>The user taps the toast's action button: the action runs and the toast goes.</summary>
        /// <returns>false when no toast with an action is on screen.</returns>
        public bool TapToastAction()
        {
            var shown = CurrentToast;
            if (shown?.Config.Action == null) return false;
            toast = null;
            OnChanged();
            shown.Config.Action.Action?.Invoke();
            return true;
        }

        private Task<bool> Show(PendingDialog dialog, CancellationToken? cancelToken)
        {
            lock (gate) dialogs.Add(dialog);
            cancelToken?.Register(() =>
            {
                bool removed;
                lock (gate) removed = dialogs.Remove(dialog);
                dialog.Cancel();
                if (removed) OnChanged();
            });
            OnChanged();
            return dialog.Answer;
        }

        private void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        private sealed class Dismiss : IDisposable
        {
            private Action action;
            public Dismiss(Action action) => this.action = action;
            public void Dispose() => Interlocked.Exchange(ref action, null)?.Invoke();
        }
    }

    public class ToastConfig
    {
        /// <summary>How long a toast stays when no duration is given.</summary>
        public static TimeSpan DefaultDuration { get; set; } = TimeSpan.FromSeconds(2.5);

        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
        public Color? MessageTextColor { get; set; }
        public Color? BackgroundColor { get; set; }
        public TimeSpan? Duration { get; set; }
        public ToastAction Action { get; set; }
    }

    public class ToastAction
    {
        public string Text { get; set; }
        public Action Action { get; set; }
        public Color? TextColor { get; set; }
    }
}
