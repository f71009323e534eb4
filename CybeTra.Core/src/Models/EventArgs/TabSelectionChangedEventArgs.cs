/*
 * Event arguments carrying the view-model type of the newly selected tab.
 */
namespace CybeTra.Core.Models.EventArgs;

public class TabSelectionChangedEventArgs : System.EventArgs
{
    public TabSelectionChangedEventArgs(Type selectedTabViewModelType) =>
        SelectedTabViewModelType = selectedTabViewModelType;

    public Type SelectedTabViewModelType { get; }
}
