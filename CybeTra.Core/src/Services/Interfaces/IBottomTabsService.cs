/*
 * Tracks the selected bottom tab by its Type, through a settable property and a
 * TabSelectionChanged event for listeners.
 */
using System;
using CybeTra.Core.Models.EventArgs;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IBottomTabsService
    {
        event EventHandler<TabSelectionChangedEventArgs> TabSelectionChanged;

        Type CurrentlySelectedTabType { get; set; }
    }
}
