/*
 * Builds a settings list row in code: a padded Border holding a two-column grid, with the text and
 * sub text stacked in the star column and an arrow icon in the auto column. All children bind to
 * the row's own bindable properties through source: this, so the row needs no BindingContext. The
 * tap recognizer sits on the row itself, so a tap anywhere on it invokes Command with the current
 * CommandParameter.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using System.Windows.Input;

namespace CybeTra.ContentViews.Settings;

/// <summary>
/// A settings row: text, optional sub text and, for forward navigation, an arrow; a tap runs
/// Command with CommandParameter.
/// </summary>
public class NavigationButton : ContentView
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(NavigationButton));

    public static readonly BindableProperty SubTextProperty = BindableProperty.Create(nameof(SubText), typeof(string), typeof(NavigationButton));

    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(NavigationButton));

    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(NavigationButton));

    /// <summary>
    /// Defaults to zero on every corner, giving square corners until a caller sets it. The value
    /// reaches the border through the RoundRectangle's binding.
    /// </summary>
    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(NavigationButton), default(CornerRadius));

    /// <summary>
    /// False by default, so the arrow stays hidden unless a row opts into forward navigation.
    /// </summary>
    public static readonly BindableProperty IsForwardNavigationProperty = BindableProperty.Create(nameof(IsForwardNavigation), typeof(bool), typeof(NavigationButton), false);

    public NavigationButton()
    {
        var textLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
        textLabel.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));

        var subTextLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
        subTextLabel.SetBinding(Label.TextProperty, new Binding(nameof(SubText), source: this));

        var forwardIcon = new Image { WidthRequest = 24, HeightRequest = 24, VerticalOptions = LayoutOptions.Center };
        // The arrow's image comes from the app resource ExpandRightIcon as a dynamic resource, so
        // it follows any later replacement of that resource.
        forwardIcon.SetDynamicResource(Image.SourceProperty, "ExpandRightIcon");
        forwardIcon.SetBinding(IsVisibleProperty, new Binding(nameof(IsForwardNavigation), source: this));
        // Column 1 is the Auto column, so the arrow takes only its own width and the star column
        // gives the text everything that is left.
        Grid.SetColumn(forwardIcon, 1);

        var shape = new RoundRectangle();
        shape.SetBinding(RoundRectangle.CornerRadiusProperty, new Binding(nameof(CornerRadius), source: this));

        var tapGestureRecognizer = new TapGestureRecognizer();
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
        // Both Command and CommandParameter are bound, so the command receives whatever the row's
        // CommandParameter holds at the moment of the tap.
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(nameof(CommandParameter), source: this));
        GestureRecognizers.Add(tapGestureRecognizer);

        Content = new Border
        {
            Padding = new Thickness(15, 10),
            StrokeShape = shape,
            Content = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
                Children =
                {
                    new VerticalStackLayout { Children = { textLabel, subTextLabel } },
                    forwardIcon
                }
            }
        };
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public string SubText
    {
        get => (string)GetValue(SubTextProperty);
        set => SetValue(SubTextProperty, value);
    }

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    public bool IsForwardNavigation
    {
        get => (bool)GetValue(IsForwardNavigationProperty);
        set => SetValue(IsForwardNavigationProperty, value);
    }
}
