/*
 * A forecast row that expands and collapses. Expanding lightens the date background and adds a
 * sub-forecast view, sharing the row's binding context, to the AccordionView grid. Collapsing
 * restores the dark blue background and removes that view by its child position, and the removal
 * triggers a fresh layout. A Skia paint handler draws the divider's drop shadow.
 */
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using CybeTra.Extensions;
using CybeTra.Resources;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace CybeTra.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeatherForecastAccordionView : ContentView
    {
        /// <summary>
        /// Expanding places the sub-forecast at column 0, row 2, spanning 9 columns.
        /// </summary>
        private const int SubForecastColumnSpan = 9;
        private const int SubForecastLeftIndex = 0;
        /// <summary>
        /// Used as a position in Children, not as a grid row, so the sub-forecast must sit at child
        /// position 10 when it is removed.
        /// </summary>
        private const int SubForecastRowIndex = 10;
        private const int SubForecastTopIndex = 2;
        public WeatherForecastAccordionView()
        {
            InitializeComponent();
            // Collapsing removes a child, and this handler re-lays out the view so it shrinks
            // back.
            AccordionView.ChildRemoved += AccordionView_ChildRemoved;
        }

        private void AccordionView_ChildRemoved(object sender, ElementEventArgs e)
        {
            this.ForceLayout();
            InvalidateLayout();
        }

        public bool IsCollapsed
        {
            get { return (bool)GetValue(IsCollapsedProperty); }
            set { SetValue(IsCollapsedProperty, value); }
        }

        private static void IsCollapsedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Returns early unless the bindable is this view and the new value is a bool.
            if (bindable is not WeatherForecastAccordionView accordionView ||
                newValue is not bool isCollapsed) { return; }


            if (!isCollapsed)
            {
                accordionView.DateBackground.BackgroundColor = (Color)ResourceDictionaries.ColorResourcesDictionary["White5PercentOpacity"];

                // A new sub-forecast view is built on each expand.
                WeatherForecastSubForecastView weatherForecastSubForecastView = new()
                {
                    BindingContext = accordionView.AccordionView.BindingContext,
                };

                accordionView.AccordionView.Add(weatherForecastSubForecastView, SubForecastLeftIndex, SubForecastTopIndex);
                Grid.SetColumnSpan(weatherForecastSubForecastView, SubForecastColumnSpan);
            }
            else
            {
                accordionView.DateBackground.BackgroundColor = (Color)ResourceDictionaries.ColorResourcesDictionary["DarkBlue"];
                accordionView.AccordionView.Children.RemoveAt(SubForecastRowIndex);
            }
        }

        private void WeatherForecastDividerShadow(object sender, SkiaSharp.Views.Maui.SKPaintSurfaceEventArgs e)
        {
            var info = e.Info;
            e.Surface.Canvas.DrawDarkBlueColorBottomDropShadow(info);
        }
    }
}
