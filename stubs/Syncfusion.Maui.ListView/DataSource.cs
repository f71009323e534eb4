// Stand-in for Syncfusion.Maui.DataSource (grouping of a list's items by GroupDescriptors).
using System.Collections;
using System.Collections.ObjectModel;

namespace Syncfusion.Maui.DataSource;

/// <summary>How to group items: by the key KeySelector gives (or else the value of PropertyName), groups ordered
/// by Comparer (or else by key).</summary>
public class GroupDescriptor
{
    public string PropertyName { get; set; }

    public Func<object, object> KeySelector { get; set; }

    public IComparer<GroupResult> Comparer { get; set; }

    /// <summary>The group key of an item.</summary>
    public object GetKey(object item)
    {
        if (KeySelector != null)
            return KeySelector(item);
        return string.IsNullOrEmpty(PropertyName) ? null : item?.GetType().GetProperty(PropertyName)?.GetValue(item);
    }
}

/// <summary>A group: its key and its items in source order.</summary>
public class GroupResult
{
    public GroupResult(object key, IList<object> items)
    {
        Key = key;
        Items = items;
    }

    public object Key { get; }

    public IList<object> Items { get; }

    public int Count => Items.Count;
}

/// <summary>The items of a list and their grouping.</summary>
public class ListViewDataSource
{
    /// <summary>The items being grouped (the list's ItemsSource).</summary>
    public IEnumerable Source { get; set; }

    public ObservableCollection<GroupDescriptor> GroupDescriptors { get; } = new();

    /// <summary>The groups by the first descriptor, computed from the current items; empty when there is none.</summary>
    public IReadOnlyList<GroupResult> Groups
    {
        get
        {
            var descriptor = GroupDescriptors.FirstOrDefault();
            if (descriptor == null || Source == null)
                return Array.Empty<GroupResult>();

            var groups = new List<GroupResult>();
            var byKey = new Dictionary<object, GroupResult>();
            GroupResult nullGroup = null;
            foreach (var item in Source)
            {
                var key = descriptor.GetKey(item);
                GroupResult group;
                if (key == null)
                    group = nullGroup ??= Add(groups, null);
                else if (!byKey.TryGetValue(key, out group))
                    group = byKey[key] = Add(groups, key);
                group.Items.Add(item);
            }

            var comparer = descriptor.Comparer ?? Comparer<GroupResult>.Create((x, y) => CompareKeys(x.Key, y.Key));
            // A stable sort, so groups that compare equal keep their first-seen order.
            return groups.Select((g, i) => (g, i))
                .OrderBy(p => p.g, comparer).ThenBy(p => p.i)
                .Select(p => p.g).ToList();
        }
    }

    private static GroupResult Add(List<GroupResult> groups, object key)
    {
        var group = new GroupResult(key, new List<object>());
        groups.Add(group);
        return group;
    }

    private static int CompareKeys(object x, object y)
    {
        if (x == null || y == null)
            return x == null ? (y == null ? 0 : -1) : 1;
        return x is IComparable comparable && x.GetType() == y.GetType() ? comparable.CompareTo(y) : 0;
    }
}
