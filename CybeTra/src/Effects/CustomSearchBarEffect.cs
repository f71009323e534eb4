namespace CybeTra.Effects;

using Microsoft.Maui.Controls;

/// <summary>
/// Restyles a search bar; the platform side (Android) does the work.
/// </summary>
public class CustomSearchBarEffect : RoutingEffect
{
}
