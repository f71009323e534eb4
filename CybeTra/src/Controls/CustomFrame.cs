/*
 * Frame whose base corner radius is forced to 0 on construction. It stores its own CornerRadius
 * value in a separate bindable property.
 */
namespace CybeTra.Controls;

using Microsoft.Maui;
using Microsoft.Maui.Controls;

public class CustomFrame : Frame
{
    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(CustomFrame));

    public CustomFrame()
    {
        base.CornerRadius = 0f;
    }

    /// <summary>
    /// This property hides Frame.CornerRadius. Reads and writes through a CustomFrame reference use
    /// the separate bindable property, not the base radius.
    /// </summary>
    public CornerRadius CornerRadius
    {
        get => (CornerRadius)this.GetValue(CornerRadiusProperty);
        set => this.SetValue(CornerRadiusProperty, value);
    }
}
