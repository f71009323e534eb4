/*
 * Reports whether an internet connection exists and raises MAUI's ConnectivityChangedEventArgs
 * through its own event.
 */
using System;
using Microsoft.Maui.Networking;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IConnectivityService
    {
        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        bool HasInternetConnection { get; }
    }
}
