/*
 * Wraps Acr.UserDialogs for alerts, confirmations, toasts and a single loading indicator. The
 * IsLoading flag pairs show and hide calls, so hiding without a prior show does nothing, and
 * failures from the loading dialogs are reported to the diagnostics service instead of being
 * thrown.
 */
using Acr.UserDialogs;
using System;
using System.Drawing;
using System.Threading.Tasks;
using CybeTra.Core.Services;
using CybeTra.Core.Services.Interfaces;
using Color = System.Drawing.Color;

namespace CybeTra.Core.Services
{
    public class InAppDialogService : IInAppDialogService
    {
        private readonly IDiagnosticsService diagnosticsService;
        private readonly IUserDialogs userDialogs;

        public InAppDialogService(IUserDialogs userDialogs, IDiagnosticsService diagnosticsService)
        {
            this.diagnosticsService = diagnosticsService;
            this.userDialogs = userDialogs;
        }

        /// <summary>
        /// Set by ShowLoadingDialog and cleared by HideLoadingDialog; it tracks requests, not
        /// whether the dialog actually appeared.
        /// </summary>
        public bool IsLoading { get; set; }

        public async Task AlertDialog(string message, string title = null)
        {
            await userDialogs.AlertAsync(message, title);
        }

        public Task<bool> ConfirmDialog(string message, string title = null, string ok = "Ok", string cancel = "Cancel")
        {
            return userDialogs.ConfirmAsync(message, title, ok, cancel);
        }

        public Task HideLoadingDialog()
        {
            if (!IsLoading)
            {
                return Task.CompletedTask;
            }

            // Cleared before HideLoading so the flag resets even if hiding throws.
            IsLoading = false;

            try
            {
                userDialogs.HideLoading();
            }
            catch (Exception ex)
            {
                diagnosticsService.TrackError(ex);
            }

            return Task.CompletedTask;
        }

        public Task ShowLoadingDialog(string title = "Loading...")
        {
            // Set before showing, so it stays true even if ShowLoading throws, letting a later
            // hide still try.
            IsLoading = true;

            // Null, empty or whitespace titles fall back to "Loading...".
            title = !string.IsNullOrWhiteSpace(title) ? title : "Loading...";

            try
            {
                userDialogs.ShowLoading(title);
            }
            catch (Exception ex)
            {
                diagnosticsService.TrackError(ex);
            }

            // The work is synchronous; the completed task only satisfies the async signature.
            return Task.CompletedTask;
        }

        public void ShowToast(string message, TimeSpan duration, Color textColor,
            Color backgroundColor, ToastAction action = null)
        {
            var toastConfig = new ToastConfig(message)
            {
                MessageTextColor = textColor,
                BackgroundColor = backgroundColor,
                Duration = duration,
                Action = action
            };
            userDialogs.Toast(toastConfig);
        }
    }
}
