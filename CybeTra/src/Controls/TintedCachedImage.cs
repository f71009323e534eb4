/*
 * Cached image with a bindable tint color string: setting it to a new non-empty value replaces the
 * image's transformations with a single solid-color tint transformation.
 */
using Microsoft.Maui.Controls;
using FFImageLoading.Maui;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using System.Collections.Generic;

namespace CybeTra.Controls;

public class TintedCachedImage : CachedImage
{
    public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(string), typeof(TintedCachedImage),
      string.Empty, BindingMode.OneWay, propertyChanged: UpdateColor);

    public string TintColor
    {
        get => (string)GetValue(TintColorProperty);
        set => SetValue(TintColorProperty, value);
    }

    private static void UpdateColor(BindableObject bindable, object oldColor, object newColor)
    {
        var oldVal = (string)oldColor;
        var newVal = (string)newColor;
        if (string.Equals(oldVal, newVal))
            return;

        // Clearing the tint to null or empty returns early, so the last tint transformation stays
        // in place.
        if (string.IsNullOrEmpty(newVal))
            return;
        var image = (TintedCachedImage)bindable;
        // The whole list is replaced, so any transformations set on the image before are dropped.
        var mew = new List<ITransformation>
        {
             new TintTransformation ((string)newColor){EnableSolidColor=true}
        };
        image.Transformations = mew;
    }
}
