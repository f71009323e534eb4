/*
 * Shows an offline toast when the connectivity service reports lost internet, and shows an online
 * toast only after the connection has stayed up for one toast duration. StartMonitoring and
 * StopMonitoring attach and detach the change handler. The handler and the delayed check share a
 * cancellation source and a flag. An offline event cancels any pending online wait, and while the
 * flag is set, offline events show no toast.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Networking;
using CybeTra.Core.Common;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Managers
{
    public class ConnectionStatusManager : IConnectionStatusManager
    {
        private readonly IConnectivityService connectivityService;
        private readonly IInAppDialogService inAppDialogService;
        private readonly ITranslateService translateService;

        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Set when an online wait starts and cleared only when that wait finishes, not when it is
        /// cancelled. Example: the connection goes offline (toast), comes back, then drops again
        /// before the delay ends. The wait is cancelled, the flag stays set, and the second offline
        /// toast is skipped.
        /// </summary>
        private bool checkingForStableConnection;
        private bool startedMonitoring;

        public ConnectionStatusManager(
            IConnectivityService connectivityService,
            IInAppDialogService inAppDialogService,
            ITranslateService translateService)
        {
            this.translateService = translateService;
            this.inAppDialogService = inAppDialogService;
            this.connectivityService = connectivityService;
        }

        public void StartMonitoring()
        {
            // This guard keeps the handler from being subscribed twice, which would show every
            // toast twice.
            if (startedMonitoring)
            {
                return;
            }

            connectivityService.ConnectivityChanged += ConnectivityService_ConnectivityChanged;

            startedMonitoring = true;
        }

        public void StopMonitoring()
        {
            if (!startedMonitoring)
            {
                return;
            }

            connectivityService.ConnectivityChanged -= ConnectivityService_ConnectivityChanged;

            startedMonitoring = false;
        }

        /// <summary>
        /// Online events start a new stability wait. Offline events cancel the current wait, which
        /// makes its Task.Delay throw and end in the catch below. The source is still null before
        /// the first online event.
        /// </summary>
        private async void ConnectivityService_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Connection has been restored.
            if (connectivityService.HasInternetConnection)
            {
                await ShowOnlineToastIfConnectionStable();
                return;
            }

            // Connection is down. Cancel any pending check for a stable connection.
            cancellationTokenSource?.Cancel();

            // We've already started checking the connectivity after the connection loss.
            if (checkingForStableConnection)
            {
                return;
            }

            // Connection has been lost. Show the offline toast.
            inAppDialogService.ShowToast(
                translateService.GetTranslatedString("OfflineToastMessage"),
                Constants.Connectivity.ToastDuration,
                Constants.Connectivity.ToastTextColor,
                Constants.Connectivity.ToastBackgroundColor);
        }

        private async Task ShowOnlineToastIfConnectionStable()
        {
            try
            {
                // A new event of ConnectivityChanged has been raised. Cancel any previous checks for a stable connection.
                cancellationTokenSource?.Cancel();
                // Each wait gets a fresh source because a cancelled one cannot be reused. The
                // previous source was cancelled just above, so an older wait cannot show a toast
                // later.
                cancellationTokenSource = new CancellationTokenSource();

                // Reset to false once the connection has proven stable.
                checkingForStableConnection = true;

                // Waits as long as a toast is shown; the TimeSpan is truncated to whole
                // milliseconds for the int overload.
                await Task.Delay(
                    (int)Constants.Connectivity.ToastDuration.TotalMilliseconds,
                    cancellationTokenSource.Token);

                checkingForStableConnection = false;

                inAppDialogService.ShowToast(
                    translateService.GetTranslatedString("OnlineToastMessage"),
                    Constants.Connectivity.ToastDuration,
                    Constants.Connectivity.ToastTextColor,
                    Constants.Connectivity.ToastBackgroundColor);
            }
            catch (TaskCanceledException)
            {
                // The connection is not stable.
            }
        }
    }
}
