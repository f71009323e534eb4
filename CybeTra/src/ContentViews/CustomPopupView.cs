/*
 * Every child of the card binds to one of the view's own bindable properties, with the view itself
 * as source. A page therefore configures the popup by setting Title, Message, ActionText,
 * ActionCommand and PopupHeight on it, and the popup needs no binding context of its own. The card
 * is a Border, centred vertically, with padding and margin around a spaced stack of title, message
 * and button. Its height follows PopupHeight.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using System.Windows.Input;

namespace CybeTra.ContentViews;

/// <summary>
/// A popup card: title, message and one action button.
/// </summary>
public class CustomPopupView : ContentView
{
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(CustomPopupView));

    public static readonly BindableProperty MessageProperty = BindableProperty.Create(nameof(Message), typeof(string), typeof(CustomPopupView));

    public static readonly BindableProperty ActionTextProperty = BindableProperty.Create(nameof(ActionText), typeof(string), typeof(CustomPopupView));

    public static readonly BindableProperty ActionCommandProperty = BindableProperty.Create(nameof(ActionCommand), typeof(ICommand), typeof(CustomPopupView));

    /// <summary>
    /// The default of -1 is the framework's "no height requested" value, so the card sizes to its
    /// content until a height is given.
    /// </summary>
    public static readonly BindableProperty PopupHeightProperty = BindableProperty.Create(nameof(PopupHeight), typeof(double), typeof(CustomPopupView), -1d);

    public CustomPopupView()
    {
        var titleLabel = new Label { FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center };
        titleLabel.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));

        var messageLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
        messageLabel.SetBinding(Label.TextProperty, new Binding(nameof(Message), source: this));

        var actionButton = new Button();
        actionButton.SetBinding(Button.TextProperty, new Binding(nameof(ActionText), source: this));
        // The button's enabled state follows the command's CanExecute, as with any command-bound
        // Button. With no command bound, a tap does nothing.
        actionButton.SetBinding(Button.CommandProperty, new Binding(nameof(ActionCommand), source: this));

        var card = new Border
        {
            Padding = new Thickness(20),
            Margin = new Thickness(20),
            VerticalOptions = LayoutOptions.Center,
            Content = new VerticalStackLayout
            {
                Spacing = 15,
                Children = { titleLabel, messageLabel, actionButton }
            }
        };
        // The height is bound on the card, not on the view, so PopupHeight sizes the bordered card
        // while its 20 margin stays outside that height.
        card.SetBinding(HeightRequestProperty, new Binding(nameof(PopupHeight), source: this));

        Content = card;
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Message
    {
        get => (string)GetValue(MessageProperty);
        set => SetValue(MessageProperty, value);
    }

    public string ActionText
    {
        get => (string)GetValue(ActionTextProperty);
        set => SetValue(ActionTextProperty, value);
    }

    public ICommand ActionCommand
    {
        get => (ICommand)GetValue(ActionCommandProperty);
        set => SetValue(ActionCommandProperty, value);
    }

    public double PopupHeight
    {
        get => (double)GetValue(PopupHeightProperty);
        set => SetValue(PopupHeightProperty, value);
    }
}
