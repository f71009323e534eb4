/*
 * The icon, title, detail and button bind to the view's own properties, with the view itself as
 * source, so a screen configures the block by setting those properties. The icon tint works
 * differently. The icon is an FFImageLoading CachedImage carrying a single TintTransformation, and
 * IconTintHex writes its colour into that same transformation object instead of binding.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using System.Windows.Input;
using FFImageLoading.Maui;
using FFImageLoading.Transformations;

namespace CybeTra.ContentViews;

/// <summary>
/// A message block for empty or failed screens: a tinted icon, a title, a detail text and an
/// action button.
/// </summary>
public class FeedbackView : ContentView
{
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(FeedbackView));

    public static readonly BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(FeedbackView));

    public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(FeedbackView));

    /// <summary>
    /// The new value is cast and copied into the shared transformation's HexColor, null included.
    /// The transformation object itself is never replaced.
    /// </summary>
    public static readonly BindableProperty IconTintHexProperty = BindableProperty.Create(
        nameof(IconTintHex),
        typeof(string),
        typeof(FeedbackView),
        propertyChanged: (bindable, oldValue, newValue) => ((FeedbackView)bindable).iconTint.HexColor = (string)newValue);

    public static readonly BindableProperty ActionButtonCommandProperty = BindableProperty.Create(nameof(ActionButtonCommand), typeof(ICommand), typeof(FeedbackView));

    public static readonly BindableProperty ActionButtonTextProperty = BindableProperty.Create(nameof(ActionButtonText), typeof(string), typeof(FeedbackView));

    /// <summary>
    /// The field initializer creates the transformation before the constructor attaches it, so the
    /// IconTintHex callback always finds it. EnableSolidColor puts the transformation in its
    /// solid-colour mode, so the icon takes the single tint colour.
    /// </summary>
    private readonly TintTransformation iconTint = new TintTransformation { EnableSolidColor = true };

    public FeedbackView()
    {
        var icon = new CachedImage { WidthRequest = 48, HeightRequest = 48, HorizontalOptions = LayoutOptions.Center };
        // It is attached once, here, and the same instance stays on the image for the view's
        // lifetime. Changing the tint therefore means changing this object, not adding another
        // one.
        icon.Transformations.Add(iconTint);
        icon.SetBinding(CachedImage.SourceProperty, new Binding(nameof(Icon), source: this));

        var titleLabel = new Label { FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center };
        titleLabel.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));

        var detailLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
        detailLabel.SetBinding(Label.TextProperty, new Binding(nameof(Detail), source: this));

        // The button is centred on its own, and it sits below the texts because of the stack
        // order.
        var actionButton = new Button { HorizontalOptions = LayoutOptions.Center };
        actionButton.SetBinding(Button.TextProperty, new Binding(nameof(ActionButtonText), source: this));
        // As with any command-bound Button, its enabled state follows the command's CanExecute.
        actionButton.SetBinding(Button.CommandProperty, new Binding(nameof(ActionButtonCommand), source: this));

        // The block is centred vertically in whatever space the screen gives it, which suits a
        // view that stands in for empty or failed content.
        Content = new VerticalStackLayout
        {
            Spacing = 10,
            VerticalOptions = LayoutOptions.Center,
            Children = { icon, titleLabel, detailLabel, actionButton }
        };
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Detail
    {
        get => (string)GetValue(DetailProperty);
        set => SetValue(DetailProperty, value);
    }

    public ImageSource Icon
    {
        get => (ImageSource)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public string IconTintHex
    {
        get => (string)GetValue(IconTintHexProperty);
        set => SetValue(IconTintHexProperty, value);
    }

    public ICommand ActionButtonCommand
    {
        get => (ICommand)GetValue(ActionButtonCommandProperty);
        set => SetValue(ActionButtonCommandProperty, value);
    }

    public string ActionButtonText
    {
        get => (string)GetValue(ActionButtonTextProperty);
        set => SetValue(ActionButtonTextProperty, value);
    }
}
