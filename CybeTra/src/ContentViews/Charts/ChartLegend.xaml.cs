/*
 * Shows the legend for a chart with a primary and a secondary series, driven by bindable
 * properties that callers or bindings set. Change handlers pass each new value to named child
 * elements. The primary colour fills a colour box, and each series name decides whether that
 * series' legend container is visible. The two unit properties only store values and have no
 * change handler in this code.
 */
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
namespace CybeTra.ContentViews.Charts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartLegend : ContentView
    {
        /// <summary>
        /// The default is a null Color, so the handler runs only once a colour is actually assigned
        /// or bound.
        /// </summary>
        public static readonly BindableProperty PrimaryAxisColorProperty = BindableProperty.Create(nameof(PrimaryAxisColor),
            typeof(Color),
            typeof(ChartLegend),
            default(Color),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: PrimaryAxisColorPropertyChangedHandler);

        public static readonly BindableProperty PrimaryAxisNameProperty = BindableProperty.Create(nameof(PrimaryAxisName),
            typeof(string),
            typeof(ChartLegend),
            default(string),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: PrimaryAxisNamePropertyChangedHandler);

        /// <summary>
        /// No propertyChanged callback is registered, so setting a unit updates only the stored
        /// value and causes no code-behind work.
        /// </summary>
        public static readonly BindableProperty PrimaryAxisUnitProperty = BindableProperty.Create(nameof(PrimaryAxisUnit),
            typeof(string),
            typeof(ChartLegend),
            default(string),
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty SecondaryAxisNameProperty = BindableProperty.Create(nameof(SecondaryAxisName),
            typeof(string),
            typeof(ChartLegend),
            default(string),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: SecondaryAxisNamePropertyChangedHandler);

        public static readonly BindableProperty SecondaryAxisUnitProperty = BindableProperty.Create(nameof(SecondaryAxisUnit),
            typeof(string),
            typeof(ChartLegend),
            default(string),
            defaultBindingMode: BindingMode.OneWay);

        public ChartLegend()
        {
            // This creates the named elements the static handlers write to, so it must run before
            // any property change can reach them.
            InitializeComponent();
        }

        public Color PrimaryAxisColor
        {
            get => (Color)GetValue(PrimaryAxisColorProperty);
            set => SetValue(PrimaryAxisColorProperty, value);
        }

        public string PrimaryAxisName
        {
            get => (string)GetValue(PrimaryAxisNameProperty);
            set => SetValue(PrimaryAxisNameProperty, value);
        }

        public string PrimaryAxisUnit
        {
            get => (string)GetValue(PrimaryAxisUnitProperty);
            set => SetValue(PrimaryAxisUnitProperty, value);
        }

        public string SecondaryAxisName
        {
            get => (string)GetValue(SecondaryAxisNameProperty);
            set => SetValue(SecondaryAxisNameProperty, value);
        }

        public string SecondaryAxisUnit
        {
            get => (string)GetValue(SecondaryAxisUnitProperty);
            set => SetValue(SecondaryAxisUnitProperty, value);
        }

        static void PrimaryAxisColorPropertyChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            // Clearing the colour to null fails the pattern test, so the box keeps its last colour
            // instead of being reset.
            if ((bindable is ChartLegend legend) &&
                (newValue is Color color))
            {
                legend.PrimarySeriesColorBox.BackgroundColor = color;
            }
        }

        static void PrimaryAxisNamePropertyChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            // The handler is shared at type level, so the guard keeps it to ChartLegend instances.
            if (bindable is not ChartLegend legend)
            {
                return;
            }

            var primaryAxisName = newValue as string;
            // A name of "Speed" shows the container, while null, "" or "   " hides it. Setting the
            // same value again raises no change, so visibility is not recomputed.
            legend.PrimarySeriesLegendContainer.IsVisible = !string.IsNullOrWhiteSpace(primaryAxisName);
        }

        static void SecondaryAxisNamePropertyChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not ChartLegend legend)
            {
                return;
            }

            var secondaryAxisName = newValue as string;
            // This uses the same blank-name rule as the primary series, and each container's
            // visibility is set independently of the other.
            legend.SecondarySeriesLegendContainer.IsVisible = !string.IsNullOrWhiteSpace(secondaryAxisName);
        }
    }
}
