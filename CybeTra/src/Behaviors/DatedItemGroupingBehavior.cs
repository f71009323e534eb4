/*
 * Adds a grouping rule to an SfListView when attached, keying each item by its IGroupAware group
 * name and ordering the resulting groups with DatedItemGroupComparer.
 */
using Microsoft.Maui.Controls;
using Syncfusion.Maui.DataSource;
using Syncfusion.Maui.ListView;

using CybeTra.Comparers;
using CybeTra.Core.Models.Interfaces;

using Microsoft.Maui.Controls.Internals;

namespace CybeTra.Behaviors
{
    [Preserve(AllMembers = true)]
    public class DatedItemGroupingBehavior : Behavior<SfListView>
    {
        #region Protected Methods

        protected override void OnAttachedTo(SfListView listView)
        {
            base.OnAttachedTo(listView);

            listView.DataSource.GroupDescriptors.Add(new GroupDescriptor()
            {
                PropertyName = "GroupName",
                Comparer = new DatedItemGroupComparer(),
                KeySelector = (item) =>
                {
                    Core.Models.Interfaces.IGroupAware? groupAwareItem = item as IGroupAware;

                    if (groupAwareItem != null)
                    {
                        // A null GroupName becomes an empty key, so all such items share one
                        // group.
                        return groupAwareItem.GroupName ?? "";
                    }

                    // Items that do not implement IGroupAware get a null key instead.
                    return null;
                }
            });
        }

        #endregion
    }
}
