/*
 * Base for tabs that show a paged list of dated items under group headers. Subclasses supply
 * DatedItems, the load-more command and header labels. ProcessDatedItemsData merges each page
 * newest first, replacing changed items in place by Identifier and appending new ones. The first
 * group is marked by storing its GroupName as "label,True", and that marker is read back from
 * existing items so later pages flag the same group. An empty page sets HasMoreItems false, which
 * re-evaluates the load-more command.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Events;
using Prism.Navigation;
using CybeTra.Core.Commands;
using CybeTra.Core.Extensions;
using CybeTra.Core.Models.Events;
using CybeTra.Core.Models.Interfaces;
using CybeTra.Core.Services.Interfaces;
using System.Collections.Generic;

namespace CybeTra.Core.ViewModels.Tabbed;

public abstract class DatedItemsGroupViewModel<TDatedItem> : BaseTabViewModel
    where TDatedItem : IDatedItem
{
    protected DatedItemsGroupViewModel(
        INavigationService navigationService,
        IBaseViewModelServiceContainer baseViewModelServiceContainer,
        ITimeZoneService timeZoneService,
        ITranslateService translateService) : base(navigationService, baseViewModelServiceContainer)
    {
        TimeZoneService = timeZoneService;
        TranslateService = translateService;
    }

    public abstract ObservableCollection<TDatedItem> DatedItems { get; }

    public abstract DelegateAsyncCommand LoadMoreItemsCommand { get; }

    /// <summary>
    /// Starts true and is reset to true whenever the list is cleared for a refresh or page 0.
    /// </summary>
    private bool hasMoreItems = true;

    public bool HasMoreItems
    {
        get { return hasMoreItems; }
        set
        {
            // SetProperty returns true only when the value changes, so the command's CanExecute is
            // re-queried only on a real change.
            if (SetProperty(ref hasMoreItems, value))
            {
                LoadMoreItemsCommand?.RaiseCanExecuteChanged();
            }
        }
    }

    protected ITimeZoneService TimeZoneService { get; }
    protected ITranslateService TranslateService { get; }

    /// <summary>
    /// Runs for each dated item just before its header label is built.
    /// </summary>
    protected virtual void BeginProcessDatedItem(TDatedItem datedItem)
    {
    }

    /// <summary>
    /// The default null label means the item gets no GroupName and is never added to DatedItems.
    /// </summary>
    protected virtual string CreateGroupHeaderLabel(TDatedItem orderedDatedItem, DateTime nowInSiteTime)
    {
        return null;
    }

    protected void ProcessDatedItemsData(IList<TDatedItem> datedItems, int pageNumber, bool isRefreshing = false)
    {
        // If site time cannot be computed, the whole page is dropped, and neither DatedItems nor
        // HasMoreItems changes.
        var nowInSiteTime = TimeZoneService.ConvertUtcToSiteTime(DateTime.UtcNow, SiteTimeZoneId);

        if (!nowInSiteTime.HasValue)
        {
            return;
        }

        if (isRefreshing || pageNumber == 0)
        {
            DatedItems.Clear();
            HasMoreItems = true;
        }

        if (datedItems.Any())
        {
            // Existing items are keyed by Identifier so incoming items can be matched for in-place
            // replacement.
            var currentDatedItemsDictionary = DatedItems.ToSafeDictionary(di => di.Identifier, DiagnosticsService);
            var datedItemsEnumerable = datedItems.OrderByDescending(di => di.ItemDateUtc);
            // Recovers the first group's name from existing items. The first GroupName whose part
            // after the comma parses as true wins, so "Today,True" gives "Today" and "Yesterday"
            // gives nothing.
            string firstGroupName = currentDatedItemsDictionary
                .Select(di => di.Value.GroupName)
                .FirstOrDefault(di => di?.Split(',') is { Length: > 1 } parts
                                      && bool.TryParse(parts[1], out var b) && b)
                ?.Split(',')[0];

            var newDatedItems = datedItemsEnumerable.ToList();

            for (int i = 0; i < newDatedItems.Count; i++)
            {
                var datedItem = newDatedItems[i];
                // Items with no ItemDateUtc are skipped entirely.
                if (datedItem.ItemDateUtc.HasValue)
                {
                    BeginProcessDatedItem(datedItem);

                    var groupHeaderLabel = CreateGroupHeaderLabel(datedItem, nowInSiteTime.Value);

                    if (!string.IsNullOrWhiteSpace(groupHeaderLabel))
                    {
                        datedItem.GroupName = groupHeaderLabel;

                        // With no first group yet, the newest labelled item's header becomes the
                        // first group. Every item whose header matches it, ignoring case, is then
                        // suffixed; for example, "Today" becomes "Today,True" while a later
                        // "Yesterday" stays unchanged.
                        if (string.IsNullOrWhiteSpace(firstGroupName) || string.Equals(datedItem.GroupName, firstGroupName, StringComparison.OrdinalIgnoreCase))
                        {
                            if (string.IsNullOrWhiteSpace(firstGroupName))
                            {
                                firstGroupName = datedItem.GroupName;
                            }

                            bool isFirstGroup = true;
                            // bool formats as "True", which the TryParse above reads back on later
                            // pages.
                            datedItem.GroupName = $"{datedItem.GroupName}{','}{isFirstGroup}";
                        }

                        // A match by Identifier is replaced at its current index only when it
                        // differs by Equals, and equal items stay as they are. Items with a blank
                        // Identifier, or not yet in the list, are appended.
                        if (!string.IsNullOrWhiteSpace(datedItem.Identifier)
                            && currentDatedItemsDictionary.TryGetValue(datedItem.Identifier, out var currentDatedItem))
                        {
                            if (!datedItem.Equals(currentDatedItem))
                            {
                                var currentDatedItemIndex = DatedItems.IndexOf(currentDatedItem);

                                // Guards against the matched item no longer being in DatedItems.
                                if (currentDatedItemIndex >= 0)
                                {
                                    DatedItems.RemoveAt(currentDatedItemIndex);
                                    DatedItems.Insert(currentDatedItemIndex, datedItem);
                                }
                            }
                        }
                        else
                        {
                            DatedItems.Add(datedItem);
                        }
                    }
                }
            }
        }
        else
        {
            HasMoreItems = false;
        }
    }
}
