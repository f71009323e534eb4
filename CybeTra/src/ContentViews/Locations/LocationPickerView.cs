/*
 * Builds a tappable header row in code: a 24×24 icon beside a column of two labels. Each child
 * binds back to this view's own bindable properties via source: this. Consumers set or bind Title,
 * Subtitle, Icon and Command on the view, and changes flow straight to the image, the labels and
 * the tap recognizer.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using System.Windows.Input;

namespace CybeTra.ContentViews.Locations;

/// <summary>
/// The location header: icon, location name and sub name; a tap runs Command.
/// </summary>
public class LocationPickerView : ContentView
{
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(LocationPickerView));

    public static readonly BindableProperty SubtitleProperty = BindableProperty.Create(nameof(Subtitle), typeof(string), typeof(LocationPickerView));

    public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(LocationPickerView));

    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(LocationPickerView));

    public LocationPickerView()
    {
        var icon = new Image { WidthRequest = 24, HeightRequest = 24, VerticalOptions = LayoutOptions.Center };
        icon.SetBinding(Image.SourceProperty, new Binding(nameof(Icon), source: this));

        // Tail truncation cuts a long name at its end with an ellipsis instead of letting it run
        // on.
        var titleLabel = new Label { FontAttributes = FontAttributes.Bold, LineBreakMode = LineBreakMode.TailTruncation };
        titleLabel.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));

        var subtitleLabel = new Label { LineBreakMode = LineBreakMode.TailTruncation };
        subtitleLabel.SetBinding(Label.TextProperty, new Binding(nameof(Subtitle), source: this));

        // The recognizer is attached to the whole view, so a tap on the icon or either label runs
        // Command. Command is bound rather than copied, so a later change of Command takes effect.
        // No CommandParameter is passed, so the command receives null.
        var tapGestureRecognizer = new TapGestureRecognizer();
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
        GestureRecognizers.Add(tapGestureRecognizer);

        Content = new HorizontalStackLayout
        {
            Spacing = 8,
            Children =
            {
                icon,
                new VerticalStackLayout { Children = { titleLabel, subtitleLabel } }
            }
        };
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Subtitle
    {
        get => (string)GetValue(SubtitleProperty);
        set => SetValue(SubtitleProperty, value);
    }

    public ImageSource Icon
    {
        get => (ImageSource)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }
}
