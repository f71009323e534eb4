// Stand-in for Android's dialog and toast windows: shows the dialog stand-in's state and answers it.
using Acr.UserDialogs;

namespace CybeTra.Host;

internal static class Dialogs
{
    public static IEnumerable<string> Lines()
    {
        if (HostWebAuthenticator.Open is { } browser)
        {
            yield return $"[browser] sign-in page {browser.Url}";
            yield return "  [button] Sign in";
            yield return "  [button] Cancel";
        }

        var state = UserDialogs.State;
        if (state.CurrentDialog is { } dialog)
        {
            yield return $"[dialog] {dialog.Title}: {dialog.Message}";
            yield return $"  [button] {dialog.OkText ?? "OK"}";
            if (dialog.IsConfirm)
            {
                yield return $"  [button] {dialog.CancelText ?? "Cancel"}";
            }
        }

        if (state.IsLoading)
        {
            yield return $"[loading] {state.LoadingTitle}";
        }

        if (state.CurrentToast is { IsVisible: true } toast)
        {
            yield return $"[toast] {toast.Config.Message}{(toast.Config.Action != null ? " [" + toast.Config.Action.Text + "]" : "")}";
        }
    }

    /// <summary>A tap on the open dialog's buttons or the toast's action.</summary>
    public static bool Answer(string text)
    {
        if (HostWebAuthenticator.Open is { } browser)
        {
            if (text == "Sign in")
            {
                browser.SignIn();
                return true;
            }

            if (text == "Cancel")
            {
                browser.Cancel();
                return true;
            }
        }

        var state = UserDialogs.State;
        if (state.CurrentDialog is { } dialog)
        {
            if (string.Equals(text, dialog.OkText ?? "OK", StringComparison.OrdinalIgnoreCase))
            {
                return state.Answer(true);
            }

            if (dialog.IsConfirm && string.Equals(text, dialog.CancelText ?? "Cancel", StringComparison.OrdinalIgnoreCase))
            {
                return state.Answer(false);
            }
        }

        return state.CurrentToast is { IsVisible: true } toast && toast.Config.Action?.Text == text && state.TapToastAction();
    }
}
