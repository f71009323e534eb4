using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using CybeTra.Core.Models.Charts;

namespace CybeTra.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StylesResources : ResourceDictionary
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

        /// <summary>
        /// InitializeComponent loads the XAML-defined styles into this dictionary; omitting it
        /// leaves it empty.
        /// </summary>
        public StylesResources()
        {
            InitializeComponent();
#if ANDROID
            var filterMediumTextSize = 0.0;
            var filterSmallTextSize = 0.0;

            var displayDensity = DeviceDisplay.MainDisplayInfo.Density;
            switch (DeviceDisplay.MainDisplayInfo.Height)
            {
                case <= 800:
                    {
                        switch (DeviceDisplay.MainDisplayInfo.Width)
                        {
                            case <= 512:
                                filterMediumTextSize = 6 / displayDensity;
                                filterSmallTextSize = 5 / displayDensity;
                                break;
                            case <= 600:
                                filterMediumTextSize = 5.8 / displayDensity;
                                filterSmallTextSize = 4.8 / displayDensity;
                                break;
                            default:
                                filterMediumTextSize = 16;
                                filterSmallTextSize = 14;
                                break;
                        }

                        break;
                    }
                case <= 1080:
                    filterMediumTextSize = 10 / displayDensity;
                    filterSmallTextSize = 9 / displayDensity;
                    break;
                case <= 1280:
                    filterMediumTextSize = 12 / displayDensity;
                    filterSmallTextSize = 12 / displayDensity;
                    break;
                default:
                    filterMediumTextSize = 16;
                    filterSmallTextSize = 14;
                    break;
            }

            FilterMediumTextSize = (int)filterMediumTextSize;
            FilterSmallTextSize = (int)filterSmallTextSize;
#endif
        }

        public int FilterMediumTextSize { get; set; }

        public int FilterSmallTextSize { get; set; }

        private sealed partial class ResourceScope
        {
            /// <summary>
            /// Takes no arguments and sets no state, so every instance is interchangeable and
            /// carries nothing beyond its type.
            /// </summary>
            public ResourceScope()
            {
            }
        }

        private sealed partial class ar
        {
            public ar()
            {
            }
        }

        private sealed partial class av
        {
            /// <summary>
            /// Parameterless constructor with an empty body, so creating an instance runs no setup.
            /// </summary>
            public av()
            {
            }
        }
    }
}
