/*
 * Forwards event subscriptions straight to MAUI's static Connectivity API and counts both full and
 * constrained internet access as a connection; it keeps no state of its own.
 */
using System;
using Microsoft.Maui.Networking;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Services
{
    public class ConnectivityService : IConnectivityService
    {
        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add => Connectivity.ConnectivityChanged += value;
            remove => Connectivity.ConnectivityChanged -= value;
        }

        public bool HasInternetConnection =>
            Microsoft.Maui.Networking.Connectivity.NetworkAccess == NetworkAccess.ConstrainedInternet ||
            Microsoft.Maui.Networking.Connectivity.NetworkAccess == NetworkAccess.Internet;
    }
}
