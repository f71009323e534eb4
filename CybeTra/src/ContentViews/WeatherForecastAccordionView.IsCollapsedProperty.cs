using Microsoft.Maui.Controls;
using CybeTra.Core.Common;
using CybeTra.Core.Extensions;
using CybeTra.Core.Models.WeatherForecast;

namespace CybeTra.ContentViews
{
    /// <summary>
    /// Bindable view. Displays locations's weather forecast data.
    /// </summary>
    public partial class WeatherForecastAccordionView
    {
        /// <summary>
        /// Bindable property backing whether the view is collapsed.
        /// </summary>
        /// <see cref="IsCollapsed"/>
        public static readonly BindableProperty IsCollapsedProperty = BindableProperty.Create(
            propertyName: nameof(IsCollapsed),
            returnType: typeof(bool),
            declaringType: typeof(WeatherForecastAccordionView),
            defaultValue: true,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: IsCollapsedPropertyChanged);
    }
}
