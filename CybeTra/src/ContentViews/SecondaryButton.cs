using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
namespace CybeTra.ContentViews;

/// <summary>
/// The button for secondary actions (e.g. log out): a plain Button carrying Text and Command, with
/// a transparent background and an outline.
/// </summary>
public class SecondaryButton : Button
{
    public SecondaryButton()
    {
        BackgroundColor = Colors.Transparent;
        BorderWidth = 1;
    }
}
