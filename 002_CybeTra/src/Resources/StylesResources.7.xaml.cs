using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using CybeTra.Core.Models.Charts;

namespace CybeTra.Resources
{
    public partial class StylesResources
    {
        /// <summary>
        /// The getter returns (value, false) for a null point so the binding reports no value and
        /// the target keeps its fallback; the handler tuple makes it re-read on "Angle" changes.
        /// </summary>
        private static readonly BindingBase DataPointAngleBinding = new TypedBinding<DataPoint, double>(
            point => point is null ? (default(double), false) : (point.Angle, true),
            null,
            new[] { new Tuple<Func<DataPoint, object>, string>(point => point, "Angle") });

        /// <summary>
        /// Same pattern as the angle binding: a null point yields no value, and a PropertyChanged
        /// for "ShowDataMarker" on the point refreshes the target.
        /// </summary>
        private static readonly BindingBase DataPointShowDataMarkerBinding = new TypedBinding<DataPoint, bool>(
            point => point is null ? (default(bool), false) : (point.ShowDataMarker, true),
            null,
            new[] { new Tuple<Func<DataPoint, object>, string>(point => point, "ShowDataMarker") });
    }
}
