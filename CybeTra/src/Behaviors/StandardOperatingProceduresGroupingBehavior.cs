/*
 * Adds a grouping rule to an SfListView when attached, grouping StandardOperatingProceduresItem
 * entries by RuleName with no custom group comparer.
 */
using Microsoft.Maui.Controls;
using Syncfusion.Maui.DataSource;
using Syncfusion.Maui.ListView;

using CybeTra.Core.Models.StandardOperatingProcedures;
using CybeTra.Core.Models.Interfaces;

namespace CybeTra.Behaviors
{
    public class StandardOperatingProceduresGroupingBehavior : Behavior<SfListView>
    {

        #region Protected Methods

        protected override void OnAttachedTo(SfListView listView)
        {
            base.OnAttachedTo(listView);

            listView.DataSource.GroupDescriptors.Add(new GroupDescriptor()
            {
                PropertyName = "RuleName",
                KeySelector = (item) =>
                {
                    StandardOperatingProceduresItem? groupAwareItem = item as StandardOperatingProceduresItem;

                    if (groupAwareItem != null)
                    {
                        // RuleName is returned unchanged, so a null name gives a null key.
                        return groupAwareItem.RuleName;
                    }

                    // Items of any other type share a single empty-string group.
                    return string.Empty;
                }
            });
        }

        #endregion
    }
}
