namespace CybeTra.Effects;

using Microsoft.Maui.Controls;

/// <summary>
/// Rounds a frame's corners; the platform side (Android) does the work.
/// </summary>
public class FrameCornerRadiusEffect : RoutingEffect
{
}
