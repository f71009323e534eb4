/*
 * A growing-conditions page that forwards its view model's three visibility flags to matching
 * partial views while it is on screen, and opens a locations page on tap. The property-change
 * handler is attached in OnAppearing and detached in OnDisappearing, so it only reacts while the
 * page is shown.
 */
using Microsoft.Maui.Controls;
using Prism.Ioc;
using CybeTra.ContentViews;
using CybeTra.Core.Common;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.ViewModels.GrowingConditions;
using CybeTra.Extensions;
using CybeTra.Views.Locations;

namespace CybeTra.Views.GrowingConditions;

public partial class GrowingConditionsPage : BaseContentPage
{
    /// <summary>
    /// Errors thrown by InitializeComponent go to the diagnostics service and are not rethrown, so
    /// construction still completes if the XAML fails to load.
    /// </summary>
    public GrowingConditionsPage(IDiagnosticsService diagnosticsService)
    {
        try
        {
            InitializeComponent();
        }

        catch (Exception ex)
        {
            diagnosticsService.TrackError(ex, null);
        }
    }

    const float PhenomenaStreamTimelineScrollBlurRadius = 18;
    const int PhenomenaStreamTimelineScrollShadowWidth = 9;

    /// <summary>
    /// Static, so every instance shares it; PhenomenaTilesCollectionViewWidth reads null until this
    /// is set.
    /// </summary>
    static CollectionView? phenomenaStreamTiles;

    public static double? PhenomenaTilesCollectionViewWidth => phenomenaStreamTiles?.Width;

    /// <summary>
    /// The default value of double here is 0.
    /// </summary>
    public static readonly BindableProperty PhenomenaTileWidthRequestProperty =
    BindableProperty.Create(nameof(PhenomenaTileWidthRequest), typeof(double), typeof(GrowingConditionsPage), default);

    public double PhenomenaTileWidthRequest
    {
        get => (double)GetValue(PhenomenaTileWidthRequestProperty);
        set => SetValue(PhenomenaTileWidthRequestProperty, value);
    }

    GrowingConditionsViewModel? CurrentViewModel => BaseViewModel as GrowingConditionsViewModel;

    protected override void OnAppearing()
    {
        base.OnAppearing();

        if (CurrentViewModel is null)
        {
            return;
        }

        // Each appearance adds one subscription and each disappearance removes it, keeping the
        // handler from being attached more than once.
        CurrentViewModel.PropertyChanged += HandleViewModelPropertyChanged;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        if (CurrentViewModel is null)
        {
            return;
        }

        CurrentViewModel.PropertyChanged -= HandleViewModelPropertyChanged;
    }

    void HandleTimelineSizeChanged(object? sender, EventArgs e)
    {
    }

    void HandleViewModelPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (CurrentViewModel is null)
        {
            return;
        }

        if (e.PropertyName is nameof(GrowingConditionsViewModel.IsShowingNextSevenDays))
        {
            GrowingConditionsNextSevenDaysPartialView.UpdateVisibilityState(CurrentViewModel.IsShowingNextSevenDays);
        }

        if (e.PropertyName is nameof(GrowingConditionsViewModel.IsShowingPastSevenDays))
        {
            GrowingConditionsPastSevenDaysPartialView.UpdateVisibilityState(CurrentViewModel.IsShowingPastSevenDays);
        }

        if (e.PropertyName is nameof(GrowingConditionsViewModel.IsShowingNext180Days))
        {
            // The 180-day flag drives the current partial view, not a separate 180-day view.
            GrowingConditionsCurrentPartialView.UpdateVisibilityState(CurrentViewModel.IsShowingNext180Days);
        }
    }

    void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // Resolved from the Prism container on each tap and passed to a new LocationsPage that is
        // pushed onto the navigation stack.
        var translateService = ContainerLocator.Container.Resolve<ITranslateService>();

        Navigation.PushAsync(new LocationsPage(translateService));
    }
}
