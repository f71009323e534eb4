/*
 * Remembers which tab type is selected and raises TabSelectionChanged when it changes, storing
 * each subscriber wrapped in a WeakEventHandler.
 */
using System;
using CybeTra.Core.Helpers;
using CybeTra.Core.Models.EventArgs;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Services
{
    public class BottomTabsService : IBottomTabsService
    {
        #region Private fields

        private Type currentlySelectedTabType;
        private EventHandler<TabSelectionChangedEventArgs> tabSelectionChanged;

        #endregion
        #region Public properties

        /// <summary>
        /// Event id fired once the tab has been selected
        /// </summary>
        public event EventHandler<TabSelectionChangedEventArgs> TabSelectionChanged
        {
            // The stored delegate is the wrapper's Handler rather than value, so remove has to
            // search the invocation list for the wrapper around value; if none matches, removing
            // null leaves the list as it is.
            add => tabSelectionChanged += new WeakEventHandler<TabSelectionChangedEventArgs>(value).Handler;
            // Remove takes out the weak handler that wraps the given handler.
            remove => tabSelectionChanged -= (EventHandler<TabSelectionChangedEventArgs>)tabSelectionChanged?.GetInvocationList()
                .LastOrDefault(handler => (handler.Target as WeakEventHandler<TabSelectionChangedEventArgs>)?.Wraps(value) == true);
        }

        public Type CurrentlySelectedTabType
        {
            get => currentlySelectedTabType;
            set
            {
                // Assigning the current type again raises nothing.
                if (currentlySelectedTabType == value)
                {
                    return;
                }

                // Raised before the field changes, so handlers get the new type in the args while
                // the property still returns the previous one.
                tabSelectionChanged?.Invoke(this, new TabSelectionChangedEventArgs(value));
                currentlySelectedTabType = value;
            }
        }

        #endregion
    }
}
