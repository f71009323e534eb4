// Stand-in for Syncfusion.Maui.ListView (SfListView): keeps the items, templates, grouping and drag/drop settings; draws nothing.
using System.Collections;
using System.Windows.Input;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.DataSource;

namespace Syncfusion.Maui.ListView;

/// <summary>A list of ItemsSource shown through ItemTemplate, grouped by DataSource.GroupDescriptors.
/// It holds no views itself: a host walks DataSource.Groups (or ItemsSource) with the templates.</summary>
public class SfListView : ContentView
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
        nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null,
        propertyChanged: (b, o, n) => ((SfListView)b).DataSource.Source = (IEnumerable)n);

    public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
        nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView));

    public static readonly BindableProperty GroupHeaderTemplateProperty = BindableProperty.Create(
        nameof(GroupHeaderTemplate), typeof(DataTemplate), typeof(SfListView));

    public static readonly BindableProperty AutoFitModeProperty = BindableProperty.Create(
        nameof(AutoFitMode), typeof(AutoFitMode), typeof(SfListView), AutoFitMode.None);

    public static readonly BindableProperty IsLazyLoadingProperty = BindableProperty.Create(
        nameof(IsLazyLoading), typeof(bool), typeof(SfListView), false);

    public static readonly BindableProperty ItemSpacingProperty = BindableProperty.Create(
        nameof(ItemSpacing), typeof(Thickness), typeof(SfListView), default(Thickness));

    public static readonly BindableProperty ItemSizeProperty = BindableProperty.Create(
        nameof(ItemSize), typeof(double), typeof(SfListView), 48d);

    public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(
        nameof(SelectionMode), typeof(SelectionMode), typeof(SfListView), SelectionMode.Single);

    public static readonly BindableProperty OrientationProperty = BindableProperty.Create(
        nameof(Orientation), typeof(ItemsLayoutOrientation), typeof(SfListView), ItemsLayoutOrientation.Vertical);

    public static readonly BindableProperty DragStartModeProperty = BindableProperty.Create(
        nameof(DragStartMode), typeof(DragStartMode), typeof(SfListView), DragStartMode.None);

    public SfListView()
    {
        DataSource = new ListViewDataSource();
        DragDropController = new DragDropController();
    }

    /// <summary>Raised while an item is dragged: at its start and at the drop.</summary>
    public event EventHandler<ItemDraggingEventArgs> ItemDragging;

    /// <summary>Raised when an item is tapped.</summary>
    public event EventHandler<ItemTappedEventArgs> ItemTapped;

    /// <summary>Raised when the selection changes.</summary>
    public event EventHandler<ItemSelectionChangedEventArgs> SelectionChanged;

    public IEnumerable ItemsSource
    {
        get => (IEnumerable)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public DataTemplate ItemTemplate
    {
        get => (DataTemplate)GetValue(ItemTemplateProperty);
        set => SetValue(ItemTemplateProperty, value);
    }

    public DataTemplate GroupHeaderTemplate
    {
        get => (DataTemplate)GetValue(GroupHeaderTemplateProperty);
        set => SetValue(GroupHeaderTemplateProperty, value);
    }

    public AutoFitMode AutoFitMode
    {
        get => (AutoFitMode)GetValue(AutoFitModeProperty);
        set => SetValue(AutoFitModeProperty, value);
    }

    public bool IsLazyLoading
    {
        get => (bool)GetValue(IsLazyLoadingProperty);
        set => SetValue(IsLazyLoadingProperty, value);
    }

    public Thickness ItemSpacing
    {
        get => (Thickness)GetValue(ItemSpacingProperty);
        set => SetValue(ItemSpacingProperty, value);
    }

    public double ItemSize
    {
        get => (double)GetValue(ItemSizeProperty);
        set => SetValue(ItemSizeProperty, value);
    }

    public SelectionMode SelectionMode
    {
        get => (SelectionMode)GetValue(SelectionModeProperty);
        set => SetValue(SelectionModeProperty, value);
    }

    public ItemsLayoutOrientation Orientation
    {
        get => (ItemsLayoutOrientation)GetValue(OrientationProperty);
        set => SetValue(OrientationProperty, value);
    }

    public DragStartMode DragStartMode
    {
        get => (DragStartMode)GetValue(DragStartModeProperty);
        set => SetValue(DragStartModeProperty, value);
    }

    /// <summary>Grouping of the items.</summary>
    public ListViewDataSource DataSource { get; }

    /// <summary>What a drop does to the source.</summary>
    public DragDropController DragDropController { get; }

    /// <summary>The selected items, in the order they were selected.</summary>
    public IList<object> SelectedItems { get; } = new List<object>();

    /// <summary>Taps an item: raises ItemTapped, then selects (or, with multiple selection, toggles) it as the
    /// selection mode allows.</summary>
    public void TapItem(object item)
    {
        ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));

        var added = new List<object>();
        var removed = new List<object>();
        switch (SelectionMode)
        {
            case SelectionMode.None:
                return;
            case SelectionMode.Multiple when SelectedItems.Contains(item):
                SelectedItems.Remove(item);
                removed.Add(item);
                break;
            case SelectionMode.Multiple:
                SelectedItems.Add(item);
                added.Add(item);
                break;
            default:
                if (SelectedItems.Count == 1 && Equals(SelectedItems[0], item))
                    return;
                removed.AddRange(SelectedItems);
                SelectedItems.Clear();
                SelectedItems.Add(item);
                added.Add(item);
                break;
        }

        SelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs(added, removed));
    }

    /// <summary>Drags the item at <paramref name="oldIndex"/> to <paramref name="newIndex"/>: raises ItemDragging
    /// with Start and then Drop, and, unless a handler cancelled the drop, moves the item in the source when
    /// DragDropController.UpdateSource is set.</summary>
    public void DragItem(int oldIndex, int newIndex)
    {
        if (DragStartMode == DragStartMode.None || ItemsSource is not IList list || oldIndex < 0 || oldIndex >= list.Count)
            return;
        newIndex = Math.Clamp(newIndex, 0, list.Count - 1);
        var item = list[oldIndex];

        var start = new ItemDraggingEventArgs(DragAction.Start, item, oldIndex, oldIndex);
        ItemDragging?.Invoke(this, start);
        if (start.Cancel)
            return;

        var drop = new ItemDraggingEventArgs(DragAction.Drop, item, oldIndex, newIndex);
        ItemDragging?.Invoke(this, drop);
        if (drop.Cancel || !DragDropController.UpdateSource || oldIndex == newIndex)
            return;

        list.RemoveAt(oldIndex);
        list.Insert(newIndex, item);
    }
}

/// <summary>What a drop does: with UpdateSource the dropped item is moved in the source collection.</summary>
public class DragDropController
{
    public bool UpdateSource { get; set; }
}

/// <summary>A view in an item that starts a drag of that item in <see cref="ListView"/>.</summary>
public class DragIndicatorView : ContentView
{
    public static readonly BindableProperty ListViewProperty = BindableProperty.Create(
        nameof(ListView), typeof(SfListView), typeof(DragIndicatorView));

    public SfListView ListView
    {
        get => (SfListView)GetValue(ListViewProperty);
        set => SetValue(ListViewProperty, value);
    }
}
