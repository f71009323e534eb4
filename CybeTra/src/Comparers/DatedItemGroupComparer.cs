using Syncfusion.Maui.DataSource;
using Syncfusion.Maui.DataSource.Extensions;

using CybeTra.Core.Models.Interfaces;

namespace CybeTra.Comparers
{
    //! <summary>
    //! Compares grouped items based on their last associated date properties.
    //! </summary>
    public class DatedItemGroupComparer : IComparer<GroupResult>
    {

        #region IComparer<GroupResult> Implementation

        /// <summary>
        /// Sorts groups newest first by the date of each group's last item. Groups without a dated
        /// last item, or null groups, sort after all dated groups and tie with each other.
        /// </summary>
        public int Compare(GroupResult? x, GroupResult? y)
        {
            //Get the last 'IDatedItem' associated to the group
            IDatedItem? itemX = (x != null ? DataSourceHelper.GetGroupLastItem(x) : null) as IDatedItem;
            IDatedItem? itemY = (y != null ? DataSourceHelper.GetGroupLastItem(y) : null) as IDatedItem;

            bool xHasDate = itemX?.ItemDateUtc != null;
            bool yHasDate = itemY?.ItemDateUtc != null;

            if (xHasDate && yHasDate)
            {
                DateTime? itemYDate = itemY!.ItemDateUtc;
                // Comparing y to x instead of x to y gives descending order; swap the operands for
                // ascending.
                return (int)itemYDate!.Value.CompareTo(itemX!.ItemDateUtc!.Value); // "Bigger" at top. Swap for ascending.
            }
            else if (xHasDate)
            {
                //Return y as greater than x.
                return -1;
            }
            else if (yHasDate)
            {
                //Return x greater than y.
                return 1;
            }

            //Return they are equal.
            return 0;
        }

        #endregion

    }
}
