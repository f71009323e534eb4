// Stand-in for the phone's screen: prints the visible page as text and finds what the user taps or types into.
using System.Collections;
using System.Reflection;
using Microsoft.Maui.Controls;
using SfListView = Syncfusion.Maui.ListView.SfListView;

namespace CybeTra.Host;

public sealed class Screen
{
    private readonly List<(string Text, Action Act)> taps = new();
    private readonly List<(string Name, Action<string> Type)> inputs = new();
    private readonly List<(string Text, Element List, int Index)> drags = new();
    private readonly List<string> lines = new();
    private readonly List<(string Name, Action Pull)> pulls = new();

    /// <summary>Extra lines shown above the page (dialogs, toasts, popups), collected by the host.</summary>
    public Func<IEnumerable<string>> Overlays { get; set; } = () => Array.Empty<string>();

    /// <summary>The top popup, else the window's top page, under the overlays.</summary>
    public string Render(Window window, IReadOnlyList<Page> popups) =>
        Render(popups.Count > 0 ? popups[^1] : Top(window?.Page), Overlays());

    public string Render(Page page, IEnumerable<string> overlays = null)
    {
        taps.Clear();
        inputs.Clear();
        drags.Clear();
        pulls.Clear();
        lines.Clear();
        lines.AddRange(overlays ?? Array.Empty<string>());
        Walk(page, 0);
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>The page shown over <paramref name="root"/>: its top modal page, else itself.</summary>
    public static Page Top(Page root) => root?.Navigation.ModalStack.Count > 0 ? root.Navigation.ModalStack[^1] : root;

    /// <summary>
    /// On the phone a tap hits whatever is under the finger; here the target is the first recorded
    /// tap whose text matches exactly, else the first whose text contains the given text in any
    /// case. So "sav" hits whichever of "Save" and "Save all" was drawn first.
    /// </summary>
    public bool Tap(string text)
    {
        var target = taps.FirstOrDefault(t => t.Text == text);
        if (target.Act == null)
        {
            target = taps.FirstOrDefault(t => t.Text != null && t.Text.Contains(text, StringComparison.OrdinalIgnoreCase));
        }

        target.Act?.Invoke();
        return target.Act != null;
    }

    /// <summary>Drags a list item by its text onto the place of another item of the same list.</summary>
    public bool Drag(string from, string to)
    {
        var source = drags.FirstOrDefault(d => d.Text == from);
        var target = drags.FirstOrDefault(d => d.Text == to && d.List == source.List);
        if (source.List is not SfListView list || target.List == null)
        {
            return false;
        }

        // On the phone the user drags the item with a finger; here the list moves it straight from
        // the source's index to the target's, and both must belong to the same list.
        list.DragItem(source.Index, target.Index);
        return true;
    }

    public bool Type(string name, string text)
    {
        var target = inputs.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
        target.Type?.Invoke(text);
        return target.Type != null;
    }

    /// <summary>The user pulls down the refreshable content (by AutomationId, or the first on the screen).</summary>
    public bool Pull(string name)
    {
        var target = pulls.FirstOrDefault(p => name.Length == 0 || p.Name == name);
        target.Pull?.Invoke();
        return target.Pull != null;
    }

    private void Add(int depth, string text) => lines.Add(new string(' ', depth * 2) + text);

    private void Walk(Element element, int depth)
    {
        if (element == null || element is VisualElement { IsVisible: false })
        {
            return;
        }

        switch (element)
        {
            case TabbedPage tabs:
                Add(depth, $"[tabs] {tabs.Title}".TrimEnd());
                foreach (var tab in tabs.Children)
                {
                    var title = string.IsNullOrEmpty(tab.Title) ? Name(tab is NavigationPage navigationTab ? navigationTab.RootPage : tab) : tab.Title;
                    Add(depth + 1, $"[tab] {title}{(tab == tabs.CurrentPage ? " *" : "")}");
                    taps.Add((title, () => tabs.CurrentPage = tab));
                }

                Walk(tabs.CurrentPage, depth + 1);
                return;
            case NavigationPage navigation:
                Walk(navigation.CurrentPage, depth);
                return;
            case Page page:
                Add(depth, $"[page] {(string.IsNullOrEmpty(page.Title) ? Name(page) : page.Title)}");
                foreach (var item in page.ToolbarItems)
                {
                    Add(depth + 1, $"[toolbar] {item.Text}");
                    taps.Add((item.Text, () => ((IMenuItemController)item).Activate()));
                }

                if (page is ContentPage content)
                {
                    Walk(content.Content, depth + 1);
                }

                return;
        }

        if (element is Syncfusion.Maui.PullToRefresh.SfPullToRefresh pullable)
        {
            pulls.Add((pullable.AutomationId, pullable.Refresh));
        }

        var gestureTap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
        var shown = Describe(element, depth);
        if (gestureTap != null)
        {
            var key = FirstText(element) ?? (element as VisualElement)?.AutomationId ?? Icon(element) ?? CellText(element);
            taps.Add((key, () => SendTapped(gestureTap, (View)element)));
            if (element is VisualElement { AutomationId: { Length: > 0 } id } && id != key)
            {
                taps.Add((id, () => SendTapped(gestureTap, (View)element)));
            }

            if (key != null && !shown)
            {
                Add(depth, $"[tap] {key}");
            }
        }

        foreach (var child in Children(element))
        {
            Walk(child, shown ? depth + 1 : depth);
        }
    }

    /// <summary>Prints one element; true when it took a line of its own.</summary>
    private bool Describe(Element element, int depth)
    {
        switch (element)
        {
            case Label label:
                var text = Text(label);
                if (string.IsNullOrWhiteSpace(text))
                {
                    return false;
                }

                Add(depth, text.Replace("\n", " "));
                return true;
            case Button button:
                Add(depth, $"[button] {button.Text ?? button.AutomationId}");
                taps.Add((button.Text ?? button.AutomationId, () => button.GetType().GetMethod("SendClicked", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!.Invoke(button, null)));
                return true;
            case ImageButton imageButton when !string.IsNullOrEmpty(imageButton.AutomationId):
                Add(depth, $"[button] {imageButton.AutomationId}");
                taps.Add((imageButton.AutomationId, () => typeof(ImageButton).GetMethod("SendClicked", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!.Invoke(imageButton, null)));
                return true;
            case InputView input:
                var name = input.StyleId ?? input.AutomationId ?? input.Placeholder;
                Add(depth, $"[entry {name}] {(string.IsNullOrEmpty(input.Text) ? "(" + input.Placeholder + ")" : input.Text)}");
                foreach (var key in new[] { input.StyleId, input.AutomationId, input.Placeholder }.Where(k => !string.IsNullOrEmpty(k)))
                {
                    // On the phone text changes key by key, and Completed or the search command
                    // come only from the keyboard's return or search key. Here the whole text is
                    // set at once, then the search bar's command runs and the entry's Completed is
                    // raised.
                    inputs.Add((key, value =>
                    {
                        input.Text = value;
                        (input as SearchBar)?.SearchCommand?.Execute(value);
                        (input as Entry)?.SendCompleted();
                    }));
                }

                return true;
            case Switch toggle:
                Add(depth, $"[switch {toggle.AutomationId}] {(toggle.IsToggled ? "on" : "off")}");
                taps.Add((toggle.AutomationId, () => toggle.IsToggled = !toggle.IsToggled));
                return true;
            case CheckBox check:
                Add(depth, $"[{(check.IsChecked ? "x" : " ")}] {check.AutomationId}");
                taps.Add((check.AutomationId, () => check.IsChecked = !check.IsChecked));
                return true;
            case Syncfusion.Maui.Picker.SfDatePicker { IsOpen: true } datePicker:
                // The open date picker's dialog: the date its columns show (turned with `type date DATE`) and its OK button.
                Add(depth, $"[date picker {datePicker.HeaderView?.Text}] {datePicker.FormattedDate}");
                // On the phone the user turns the picker's columns; here the typed text is parsed
                // with the invariant culture and set as the selected date at once.
                inputs.Add(("date", value => datePicker.SelectedDate = DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture)));
                Add(depth + 1, "[button] OK");
                taps.Add(("OK", datePicker.ClickOkButton));
                return true;
            case ActivityIndicator { IsRunning: true }:
                Add(depth, "(busy)");
                return true;
        }

        if (Property(element, "ItemsSource") is IList segments && Property(element, "ItemTemplate") == null && element.GetType().GetProperty("SelectedIndex") is { } selectedIndex)
        {
            var texts = segments.Cast<object>().Select(item => Property(item, Property(element, "DisplayMemberPath") as string ?? "Text")?.ToString() ?? item.ToString()).ToList();
            var selected = selectedIndex.GetValue(element) as int?;
            Add(depth, "[segments] " + string.Join(" | ", texts.Select((text, i) => i == selected ? text + " *" : text)));
            for (var i = 0; i < texts.Count; i++)
            {
                var index = i;
                taps.Add((texts[i], () => selectedIndex.SetValue(element, index)));
            }

            return true;
        }

        var series = Property(element, "Series") as IEnumerable;
        if (series != null && element is View)
        {
            Add(depth, $"[chart] {element.StyleId ?? element.AutomationId}".TrimEnd());
            foreach (var one in series.Cast<object>())
            {
                if (Property(one, "IsVisible") is false)
                {
                    continue;
                }

                var points = (Property(one, "ItemsSource") as IEnumerable)?.Cast<object>().ToList() ?? new();
                Add(depth + 1, $"[series {Property(one, "Label") ?? (one as Element)?.StyleId ?? one.GetType().Name}] {points.Count} points: {string.Join(" ", points.Take(40).Select(p => Point(p, Property(one, "XBindingPath") as string, Property(one, "YBindingPath") as string)))}");
            }

            return true;
        }

        return false;
    }

    /// <summary>A page without a title is named after its type, as its tab icon shows it: "WeatherForecastPage" is "Weather Forecast".</summary>
    private static string Name(Page page) =>
        System.Text.RegularExpressions.Regex.Replace(page.GetType().Name.Replace("Page", ""), "(?<=[a-z])(?=[A-Z])", " ");

    private static string Point(object point, string x, string y)
    {
        if (!string.IsNullOrEmpty(x) && !string.IsNullOrEmpty(y))
        {
            return $"({Format(Property(point, x))} {Format(Property(point, y))})";
        }

        var values = point.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0 && p.PropertyType is var t && (t == typeof(double) || t == typeof(double?) || t == typeof(DateTime) || t == typeof(DateTimeOffset) || t == typeof(string)))
            .Select(p => p.GetValue(point)).Where(v => v != null)
            .Select(Format);
        return "(" + string.Join(",", values.Take(4)) + ")";
    }

    private static string Format(object value) => value switch
    {
        null => "-",
        double d => d.ToString("0.##"),
        DateTime dt => dt.ToString("dd/MM HH:mm"),
        DateTimeOffset dto => dto.ToString("dd/MM HH:mm"),
        _ => value.ToString()
    };

    private IEnumerable<Element> Children(Element element)
    {
        var template = Property(element, "ItemTemplate") as DataTemplate;
        var source = Property(element, "ItemsSource") as IEnumerable;
        if (template != null && source != null)
        {
            var index = 0;
            // A grouped list shows each group's header (GroupHeaderTemplate over the group) before its items.
            var header = Property(element, "GroupHeaderTemplate") as DataTemplate;
            var groups = header != null && Property(element, "DataSource") is { } data && Property(data, "Groups") is IEnumerable grouped
                ? grouped.Cast<object>().ToList() : new List<object>();
            foreach (var item in groups.Count > 0 ? groups.SelectMany(g => ((IEnumerable)Property(g, "Items")).Cast<object>().Prepend(g)).ToList() : source.Cast<object>().ToList())
            {
                if (groups.Contains(item))
                {
                    yield return Materialize(element, header, item);
                    continue;
                }

                var view = Materialize(element, template, item);
                if (view != null)
                {
                    var selected = item;
                    drags.Add((FirstText(view), element, index));
                    yield return view;
                    // After the item's own views: a tap recognizer inside the item takes the tap first, as on the phone.
                    if (element is not SelectableItemsView { SelectionMode: SelectionMode.None })
                    {
                        taps.Add((FirstText(view), () => SelectItem(element, selected)));
                    }
                }

                index++;
            }

            yield break;
        }

        foreach (var child in Inner(element))
        {
            yield return child;
        }
    }

    /// <summary>What an element holds: a layout's children, or the content of a content view (a refresh view is one), scroll view or border (or of a view with such a content property).</summary>
    private static IEnumerable<Element> Inner(Element element) => element switch
    {
        Layout layout => layout.Children.OfType<Element>(),
        ContentView { Content: { } content } => new[] { content },
        ScrollView { Content: { } content } => new[] { content },
        Border { Content: { } content } => new[] { content },
        _ => new[] { "PullableContent", "Content" }.Select(name => Property(element, name) as Element).Where(inner => inner != null).Take(1)
    };

    private readonly Dictionary<(Element, object, DataTemplate), Element> itemViews = new();

    /// <summary>
    /// A list on the phone builds views only for the items in view and reuses them as it scrolls.
    /// Here each item gets a view of its own, built once and kept per list, item and template, with
    /// the list as parent and the item as binding context.
    /// </summary>
    private Element Materialize(Element container, DataTemplate template, object item)
    {
        if (template is DataTemplateSelector selector)
        {
            template = selector.SelectTemplate(item, container);
        }

        // An item whose template changed (a list set anew after its items changed) gets a new view.
        if (itemViews.TryGetValue((container, item, template), out var cached))
        {
            return cached;
        }

        var content = template?.CreateContent();
        var view = content is ViewCell cell ? cell.View : content as Element;
        if (view == null)
        {
            return null;
        }

        view.Parent = container;
        view.BindingContext = item;
        itemViews[(container, item, template)] = view;
        return view;
    }

    /// <summary>A tap on a list item: the list's selection and its item-tapped event, as the platform raises them.</summary>
    private static void SelectItem(Element list, object item)
    {
        switch (list)
        {
            case SelectableItemsView selectable:
                selectable.SelectedItem = item;
                if (selectable.SelectionChangedCommand?.CanExecute(selectable.SelectionChangedCommandParameter) == true)
                {
                    selectable.SelectionChangedCommand.Execute(selectable.SelectionChangedCommandParameter);
                }

                return;
            case ListView listView:
                listView.SelectedItem = item;
                // On the phone the row's group, its index within that group and the tapped cell
                // are passed. Here the group is always 0, the cell is null and the index is taken
                // from the flat ItemsSource.
                typeof(ListView).GetMethod("NotifyRowTapped", BindingFlags.Instance | BindingFlags.NonPublic, new[] { typeof(int), typeof(int), typeof(Cell) })
                    ?.Invoke(listView, new object[] { 0, listView.ItemsSource.Cast<object>().ToList().IndexOf(item), null });
                return;
            case SfListView sfListView:
                sfListView.TapItem(item);
                return;
        }
    }

    private static void SendTapped(TapGestureRecognizer tap, View view)
    {
        var send = typeof(TapGestureRecognizer).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).First(m => m.Name == "SendTapped");
        send.Invoke(tap, send.GetParameters().Length == 2 ? new object[] { view, null } : new object[] { view });
    }

    private static string FirstText(Element element)
    {
        if (element is VisualElement { IsVisible: false })
        {
            return null;
        }

        if (element is Label label && Text(label) is { Length: > 0 } text)
        {
            return text;
        }

        if (element is Button { Text: { Length: > 0 } buttonText })
        {
            return buttonText;
        }

        foreach (var child in Inner(element))
        {
            var found = FirstText(child);
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }

    private static string Text(Label label) => label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;

    /// <summary>An icon without text is known by its image file, e.g. "expand_chart".</summary>
    private static string Icon(Element element) => (element as Image)?.Source is FileImageSource file ? file.File : null;

    /// <summary>A bare tap area laid over text in a grid cell is known by that text, as the user sees it.</summary>
    private static string CellText(Element element) => element.Parent is Grid grid
        ? grid.Children.OfType<Element>().Where(c => c != element && Grid.GetRow((BindableObject)c) == Grid.GetRow(element) && Grid.GetColumn((BindableObject)c) == Grid.GetColumn(element))
            .Select(FirstText).FirstOrDefault(t => t != null)
        : null;

    private static object Property(object target, string name)
    {
        try
        {
            return target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public)?.GetValue(target);
        }
        catch (AmbiguousMatchException)
        {
            return target.GetType().GetProperties().First(p => p.Name == name && p.DeclaringType == target.GetType()).GetValue(target);
        }
    }
}
