/*
 * A loading overlay whose spinner and caption bind to the view's own bindable properties through
 * source: this, so it needs no BindingContext of its own. Setting IsLoading drives two things: the
 * spinner's IsRunning through its binding and the whole view's IsVisible through the
 * property-changed callback. Text feeds the centred caption label.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
namespace CybeTra.ContentViews;

/// <summary>
/// A spinner with an optional caption, shown only while IsLoading is true.
/// </summary>
public class LoadingIndicator : ContentView
{
    /// <summary>
    /// The callback sets IsVisible from the new value, so visibility tracks IsLoading without a
    /// separate binding. It fires only when the value changes, so the default false never reaches
    /// it, which is why the constructor hides the view itself.
    /// </summary>
    public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(
        nameof(IsLoading),
        typeof(bool),
        typeof(LoadingIndicator),
        false,
        propertyChanged: (bindable, oldValue, newValue) => ((LoadingIndicator)bindable).IsVisible = (bool)newValue);

    public static readonly BindableProperty TextProperty = BindableProperty.Create(
        nameof(Text),
        typeof(string),
        typeof(LoadingIndicator));

    public LoadingIndicator()
    {
        IsVisible = false;

        var activityIndicator = new ActivityIndicator();
        activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding(nameof(IsLoading), source: this));

        var label = new Label { HorizontalTextAlignment = TextAlignment.Center };
        label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));

        Content = new VerticalStackLayout
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            Children = { activityIndicator, label }
        };
    }

    public bool IsLoading
    {
        get => (bool)GetValue(IsLoadingProperty);
        set => SetValue(IsLoadingProperty, value);
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }
}
