// Stand-in for Syncfusion.Maui.ListView (event arguments and enumerations of the list).
namespace Syncfusion.Maui.ListView;

/// <summary>A step of dragging an item.</summary>
public class ItemDraggingEventArgs : EventArgs
{
    public ItemDraggingEventArgs(DragAction action, object dataItem, int oldIndex, int newIndex)
    {
        Action = action;
        DataItem = dataItem;
        OldIndex = oldIndex;
        NewIndex = newIndex;
    }

    public DragAction Action { get; }

    public object DataItem { get; }

    public int OldIndex { get; }

    public int NewIndex { get; }

    /// <summary>Set by a handler to stop the drag.</summary>
    public bool Cancel { get; set; }
}

/// <summary>The tapped item.</summary>
public class ItemTappedEventArgs : EventArgs
{
    public ItemTappedEventArgs(object dataItem) => DataItem = dataItem;

    public object DataItem { get; }
}

/// <summary>Items added to and removed from the selection.</summary>
public class ItemSelectionChangedEventArgs : EventArgs
{
    public ItemSelectionChangedEventArgs(IList<object> addedItems, IList<object> removedItems)
    {
        AddedItems = addedItems;
        RemovedItems = removedItems;
    }

    public IList<object> AddedItems { get; }

    public IList<object> RemovedItems { get; }
}

public enum DragAction
{
    Start,
    Dragging,
    Drop,
}

public enum AutoFitMode
{
    None,
    Height,
    DynamicHeight,
}

public enum SelectionMode
{
    None,
    Single,
    SingleDeselect,
    Multiple,
}

public enum ItemsLayoutOrientation
{
    Vertical,
    Horizontal,
}

/// <summary>How a drag starts; flags, so "OnHold,OnDragIndicator" allows both.</summary>
[Flags]
public enum DragStartMode
{
    None = 0,
    OnHold = 1,
    OnDragIndicator = 2,
}
