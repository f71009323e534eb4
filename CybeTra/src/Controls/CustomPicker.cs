/*
 * Picker that carries bindable styling values: border colour, radius and width, an image name and
 * a placeholder colour. The values only hold state here, and platform code can read them.
 */
namespace CybeTra.Controls;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

public class CustomPicker : Picker
{
    /// <summary>
    /// The border is white by default.
    /// </summary>
    public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColorProperty), typeof(Color), typeof(CustomPicker), Colors.White);
    /// <summary>
    /// Corners are square by default, with radius 0.
    /// </summary>
    public static readonly BindableProperty BorderRadiusProperty = BindableProperty.Create(nameof(BorderRadiusProperty), typeof(int), typeof(CustomPicker), 0);
    /// <summary>
    /// The border is 1 unit wide by default.
    /// </summary>
    public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidthProperty), typeof(int), typeof(CustomPicker), 1);
    /// <summary>
    /// With the default empty string, no image is named.
    /// </summary>
    public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(string), typeof(CustomPicker), string.Empty);
    /// <summary>
    /// The placeholder is white by default.
    /// </summary>
    public static readonly BindableProperty PlaceholderColorProperty = BindableProperty.Create(nameof(PlaceholderColorProperty), typeof(Color), typeof(CustomPicker), Colors.White);

    public Color BorderColor
    {
        get => (Color)this.GetValue(BorderColorProperty);
        set => this.SetValue(BorderColorProperty, value);
    }

    public int BorderRadius
    {
        get => (int)this.GetValue(BorderRadiusProperty);
        set => this.SetValue(BorderRadiusProperty, value);
    }

    public int BorderWidth
    {
        get => (int)this.GetValue(BorderWidthProperty);
        set => this.SetValue(BorderWidthProperty, value);
    }

    public string Image
    {
        get => (string)this.GetValue(ImageProperty);
        set => this.SetValue(ImageProperty, value);
    }

    public Color PlaceholderColor
    {
        get => (Color)this.GetValue(PlaceholderColorProperty);
        set => this.SetValue(PlaceholderColorProperty, value);
    }
}
