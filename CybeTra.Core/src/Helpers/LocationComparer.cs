/*
 * Orders weather locations for display, with nulls sorting last. In the alphabetical modes it
 * compares by name. In the other modes it first checks whether each location has a recent reading,
 * then compares reading values. Name ties fall back to the planting-and-node name, and both
 * comparisons ignore case under the invariant culture.
 */
using CybeTra.Core.Common;
using CybeTra.Core.Models.Locations;
using System;
using System.Collections.Generic;

namespace CybeTra.Core.Helpers
{
    public class LocationComparer : IComparer<WeatherLocation>
    {
        private readonly PhenomenaSortOrder phenomenaSortOrder;

        public LocationComparer(PhenomenaSortOrder phenomenaSortOrder)
        {
            this.phenomenaSortOrder = phenomenaSortOrder;
        }

        public int Compare(WeatherLocation x, WeatherLocation y)
        {
            if (x is null && y is null)
            {
                return 0;
            }

            if (x is null)
            {
                return 1;
            }

            if (y is null)
            {
                return -1;
            }

            if (phenomenaSortOrder == PhenomenaSortOrder.AlphabeticalAsc)
            {
                return CompareByName(x, y);
            }

            if (phenomenaSortOrder == PhenomenaSortOrder.AlphabeticalDesc)
            {
                return CompareByName(y, x);
            }

            // A reading counts as old when LastUpdatedTime, in Unix milliseconds, is more than an
            // hour before now. The cutoff is recomputed on every call.
            var DateNow = DateTimeOffset.UtcNow.AddHours(-1).ToUnixTimeMilliseconds();
            var isXReadingOld = x.LastUpdatedTime < DateNow;
            var isYReadingOld = y.LastUpdatedTime < DateNow;

            // When only one side holds a reading, a recent reading sorts before the empty one, but
            // an old reading sorts after it.
            if (x.LatestReadingValue is null && y.LatestReadingValue is not null)
            {
                return isYReadingOld ? -1 : 1;
            }

            if (x.LatestReadingValue is not null && y.LatestReadingValue is null)
            {
                return isXReadingOld ? 1 : -1;
            }

            if (x.LatestReadingValue is null && y.LatestReadingValue is null)
            {
                return CompareByName(x, y);
            }

            // When both readings are present, recent ones come first. Two old readings, or two
            // equal values, fall back to name order.
            if (isXReadingOld && !isYReadingOld)
            {
                return 1;
            }

            if (!isXReadingOld && isYReadingOld)
            {
                return -1;
            }

            if (isXReadingOld && isYReadingOld)
            {
                return CompareByName(x, y);
            }

            if (x.LatestReadingValue == y.LatestReadingValue)
            {
                return CompareByName(x, y);
            }

            // Highest sorts values in descending order. Every other non-alphabetical mode sorts
            // them ascending, for example 12 before 15.
            if(phenomenaSortOrder == PhenomenaSortOrder.Highest)
            {
                return x.LatestReadingValue > y.LatestReadingValue ? -1 : 1;
            }

            return x.LatestReadingValue < y.LatestReadingValue ? -1 : 1;
        }

        private static int CompareByName(WeatherLocation x, WeatherLocation y)
        {
            var nameStringCompare = string.Compare(x.Name, y.Name, StringComparison.InvariantCultureIgnoreCase);

            if (nameStringCompare == 0)
            {
                return string.Compare(x.PlantingAndNodeName, y.PlantingAndNodeName, StringComparison.InvariantCultureIgnoreCase);
            }

            return nameStringCompare;
        }
    }
}
