/*
 * Grid legend for a multiple-series chart that mirrors an ObservableCollection of
 * INamedChartSeries: each added series gets a legend item laid out four to a row, and each removed
 * series loses its item. The style, row and column definitions and item template come from
 * application resources at construction. Collection changes pass through a semaphore and are
 * applied on the main thread. A Reset clears the items and the name-to-color map and refills the
 * color stack. Colors are handed out from a stack and remembered by series identifier, so a series
 * that returns keeps its color.
 */
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using CybeTra.Core.Common;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace CybeTra.Controls
{
    public class MultipleSeriesChartLegend : Grid
    {
        private const string MultipleSeriesLegendGridColumnDefinitions = nameof(MultipleSeriesLegendGridColumnDefinitions);
        private const string MultipleSeriesLegendGridRowDefinitions = nameof(MultipleSeriesLegendGridRowDefinitions);
        private const string MultipleSeriesLegendGridStyle = nameof(MultipleSeriesLegendGridStyle);
        private const string MultipleSeriesLegendItemTemplate = nameof(MultipleSeriesLegendItemTemplate);
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(ICollection), typeof(MultipleSeriesChartLegend), null, BindingMode.OneWay, null, ItemsSourceChanged);
        /// <summary>
        /// Template read from resources; HandleCollectionAddAction inflates one copy of it for each
        /// handled Add.
        /// </summary>
        private readonly DataTemplate legendItemTemplate;
        /// <summary>
        /// With a count of one, only one collection-change handler runs its dispatch at a time,
        /// since the handlers are async void and can overlap.
        /// </summary>
        private readonly SemaphoreSlim collectionChangedSemaphore = new(1);

        /// <summary>
        /// Colors still free to hand out, top of stack first; only CreateColorResourcesDictionary
        /// refills it.
        /// </summary>
        private readonly Stack<Color> seriesColors = new();
        /// <summary>
        /// Color given to each series identifier; removes leave it in place so a re-added series
        /// gets the same color, and only a Reset clears it.
        /// </summary>
        private readonly IDictionary<string, Color> seriesColorsByNameDict = new Dictionary<string, Color>();

        public MultipleSeriesChartLegend()
        {
            Style = Application.Current.Resources[MultipleSeriesLegendGridStyle] as Style;
            RowDefinitions = Application.Current.Resources[MultipleSeriesLegendGridRowDefinitions] as RowDefinitionCollection;
            ColumnDefinitions = Application.Current.Resources[MultipleSeriesLegendGridColumnDefinitions] as ColumnDefinitionCollection;

            legendItemTemplate = Application.Current.Resources[MultipleSeriesLegendItemTemplate] as DataTemplate;

            CreateColorResourcesDictionary();
        }

        /// <summary>
        /// Gets or sets an IEnumerable that contains the chart series names.
        /// </summary>
        public ICollection ItemsSource
        {
            get => (ICollection)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        private static void ItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not MultipleSeriesChartLegend multipleSeriesChartLegend)
            {
                return;
            }

            // Only an ObservableCollection of INamedChartSeries is listened to. Another
            // ICollection leaves the legend empty. The handler is moved from the old collection to
            // the new one when the source is swapped.
            if (oldValue is ObservableCollection<INamedChartSeries> oldIncc)
            {
                oldIncc.CollectionChanged -= multipleSeriesChartLegend.GridViewOnCollectionChanged;
            }

            // Clears the legend and refills the colors before the new source is read, including
            // when the new value is null or a different collection type.
            multipleSeriesChartLegend.GridViewOnCollectionChanged(newValue, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            if (newValue is ObservableCollection<INamedChartSeries> incc)
            {
                incc.CollectionChanged += multipleSeriesChartLegend.GridViewOnCollectionChanged;

                // Existing items are replayed as one Add per item with its index, so each takes
                // the grid cell it would have had if it had been added on its own.
                for (var i = 0; i < incc.Count; i++)
                {
                    multipleSeriesChartLegend.GridViewOnCollectionChanged(incc, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, incc[i], i));
                }
            }
        }

        private void CreateColorResourcesDictionary()
        {
            seriesColors.Clear();

            // Reversed before pushing so the first default color ends up on top and is popped
            // first: for colors A, B, C the pops give A, then B, then C.
            foreach (var color in CybeTra.Resources.ResourceDictionaries.Colors.DefaultMultipleSeriesChartColors.Reverse())
                seriesColors.Push(color);
        }


        private async void GridViewOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // With an infinite timeout this only goes on once the semaphore is taken; the
                // finally block releases it after the awaited dispatch.
                if (!await collectionChangedSemaphore.WaitAsync(Timeout.InfiniteTimeSpan))
                {
                    return;
                }

                await Utilities.BeginInvokeOnMainThreadAsync(() =>
                {
                    //switch action is executed on main thread to avoid IndexArgument is out of range error.
                    switch (e.Action)
                    {
                        // Prediction series are kept out of the legend; only the first item of a
                        // change is checked.
                        case NotifyCollectionChangedAction.Add when e.NewItems is not null && e.NewItems.Count > 0 && e.NewItems[0] is not NamedPredictionsChartSeries:
                            {
                                HandleCollectionAddAction(e);
                                break;
                            }

                        case NotifyCollectionChangedAction.Remove when e.OldItems is not null && e.OldItems.Count > 0 && e.OldItems[0] is not NamedPredictionsChartSeries:
                            {
                                HandleCollectionRemoveAction(e.OldItems);
                                break;
                            }

                        case NotifyCollectionChangedAction.Reset:
                            {
                                seriesColorsByNameDict.Clear();
                                Children.Clear();
                                CreateColorResourcesDictionary();
                                break;
                            }
                    }

                    return Task.CompletedTask;
                });
            }
            finally
            {
                collectionChangedSemaphore.Release();
            }
        }

        private void HandleCollectionAddAction(NotifyCollectionChangedEventArgs e)
        {
            //For each new LineChartSeries, create a new Legend Item, positioned to the next available column. 
            if (legendItemTemplate.CreateContent() is not View legendItem || e.NewItems.Count == 0)
            {
                return;
            }

            if (e.NewItems[0] is not INamedChartSeries chartSeries)
            {
                return;
            }

            if (!seriesColorsByNameDict.TryGetValue(chartSeries.SeriesIdentifier, out var seriesColor))
            {
                // When every color is taken the series gets a null color, and that null is stored
                // so the identifier keeps it.
                seriesColor = seriesColors.Any() ? seriesColors.Pop() : null;

                seriesColorsByNameDict[chartSeries.SeriesIdentifier] = seriesColor;
            }

            var multipleSeriesChartLegendItem = new MultipleSeriesChartLegendItem(chartSeries)
            {
                SeriesColor = seriesColor
            };

            legendItem.BindingContext = multipleSeriesChartLegendItem;

            const int numberOfColumns = 4;
            // Position comes from the item's collection index: index 5 gives row 5 / 4 = 1 and
            // column 5 % 4 = 1.
            var rowIndex = e.NewStartingIndex / numberOfColumns;
            var columnIndex = e.NewStartingIndex % numberOfColumns;

            GridExtensions.Add(this, legendItem, columnIndex, rowIndex);
        }

        private void HandleCollectionRemoveAction(IList items)
        {
            if (items is null || items.Count == 0)
            {
                return;
            }

            // Matches the legend item's ChartSeries to the removed item by reference; only the
            // first removed item is handled.
            var chartSeriesItem = Children.FirstOrDefault(c => (c as View)?.BindingContext is MultipleSeriesChartLegendItem m && (object)m.ChartSeries == items[0]);

            if (chartSeriesItem is null)
            {
                return;
            }

            Children.Remove(chartSeriesItem);
        }
    }
}
