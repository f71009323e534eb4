// Stand-in for Syncfusion.Maui.PullToRefresh (SfPullToRefresh): a ContentView whose content is PullableContent; a refresh runs RefreshCommand.
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.PullToRefresh;

/// <summary>Shows PullableContent; pulling it down (<see cref="Refresh"/>) sets IsRefreshing and runs RefreshCommand.
/// The command's owner clears IsRefreshing when done.</summary>
[ContentProperty(nameof(PullableContent))]
public class SfPullToRefresh : ContentView
{
    public static readonly BindableProperty PullableContentProperty = BindableProperty.Create(
        nameof(PullableContent), typeof(View), typeof(SfPullToRefresh), null,
        propertyChanged: (b, o, n) => ((SfPullToRefresh)b).Content = (View)n);

    public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(
        nameof(IsRefreshing), typeof(bool), typeof(SfPullToRefresh), false, BindingMode.TwoWay);

    public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(
        nameof(RefreshCommand), typeof(ICommand), typeof(SfPullToRefresh));

    public static readonly BindableProperty RefreshCommandParameterProperty = BindableProperty.Create(
        nameof(RefreshCommandParameter), typeof(object), typeof(SfPullToRefresh));

    public static readonly BindableProperty TransitionModeProperty = BindableProperty.Create(
        nameof(TransitionMode), typeof(PullToRefreshTransitionType), typeof(SfPullToRefresh), PullToRefreshTransitionType.SlideOnTop);

    /// <summary>Raised when a refresh starts, before RefreshCommand runs.</summary>
    public event EventHandler Refreshing;

    public View PullableContent
    {
        get => (View)GetValue(PullableContentProperty);
        set => SetValue(PullableContentProperty, value);
    }

    public bool IsRefreshing
    {
        get => (bool)GetValue(IsRefreshingProperty);
        set => SetValue(IsRefreshingProperty, value);
    }

    public ICommand RefreshCommand
    {
        get => (ICommand)GetValue(RefreshCommandProperty);
        set => SetValue(RefreshCommandProperty, value);
    }

    public object RefreshCommandParameter
    {
        get => GetValue(RefreshCommandParameterProperty);
        set => SetValue(RefreshCommandParameterProperty, value);
    }

    public PullToRefreshTransitionType TransitionMode
    {
        get => (PullToRefreshTransitionType)GetValue(TransitionModeProperty);
        set => SetValue(TransitionModeProperty, value);
    }

    /// <summary>The user's pull: unless a refresh is running, sets IsRefreshing, raises Refreshing and runs
    /// RefreshCommand when it can execute.</summary>
    public void Refresh()
    {
        if (IsRefreshing)
            return;
        IsRefreshing = true;
        Refreshing?.Invoke(this, EventArgs.Empty);
        var command = RefreshCommand;
        if (command?.CanExecute(RefreshCommandParameter) == true)
            command.Execute(RefreshCommandParameter);
    }
}

public enum PullToRefreshTransitionType
{
    SlideOnTop,
    Push,
}
