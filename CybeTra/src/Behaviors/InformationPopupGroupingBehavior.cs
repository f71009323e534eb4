/*
 * Adds a grouping rule to an SfListView when attached, grouping
 * StandardOperatingProceduresRulesInfoItem entries by GroupName in the list's default group order.
 */
using Microsoft.Maui.Controls;
using Syncfusion.Maui.DataSource;
using Syncfusion.Maui.ListView;
using CybeTra.Core.Models;
using CybeTra.Core.Models.Interfaces;

namespace CybeTra.Behaviors
{
    public class InformationPopupGroupingBehavior : Behavior<SfListView>
    {

        #region Protected Methods

        protected override void OnAttachedTo(SfListView listView)
        {
            base.OnAttachedTo(listView);

            listView.DataSource.GroupDescriptors.Add(new GroupDescriptor()
            {
                PropertyName = "GroupName",
                KeySelector = (item) =>
                {
                    StandardOperatingProceduresRulesInfoItem? groupAwareItem = item as StandardOperatingProceduresRulesInfoItem;

                    if (groupAwareItem != null)
                    {
                        // GroupName is returned unchanged, so a null name gives a null key.
                        return groupAwareItem.GroupName;
                    }

                    // Items of any other type fall through to an empty-string key and all share
                    // that group.
                    return string.Empty;
                }
            });
        }

        #endregion
    }
}
