namespace CybeTra.Controls;

using Microsoft.Maui.Controls;
#if ANDROID
using AndroidX.RecyclerView.Widget;
using Microsoft.Maui.Controls.Handlers.Items;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using CybeTra.Platforms.Android.Manager;
#endif

/// <summary>
/// CollectionView whose Scroll flag is passed to a custom Android layout manager to allow or block
/// scrolling.
/// </summary>
public class CustomCollectionView : CollectionView
{
    /// <summary>
    /// Define the Scroll Bindable Property
    /// </summary>
    public static readonly BindableProperty ScrollProperty =
        BindableProperty.Create(nameof(Scroll), typeof(bool), typeof(CustomCollectionView), true);

    public CustomCollectionView()
    {
        this.ModifyCollectionView();
    }

    /// <summary>
    /// Define the Scroll Property
    /// </summary>
    public bool Scroll
    {
        get => (bool)this.GetValue(ScrollProperty);
        set => this.SetValue(ScrollProperty, value);
    }

    /// <summary>
    /// To enable/disable scrolling using handler mappers.
    /// </summary>
    private void ModifyCollectionView()
    {
        // This changes the global CollectionViewHandler mapper on every construction, so it
        // affects all CollectionViews. The same key is re-registered each time.
#if ANDROID
        CollectionViewHandler.Mapper.AppendToMapping(nameof(CustomCollectionView), (handler, view) =>
        {
            if (view is CustomCollectionView customCollectionView && handler?.PlatformView is RecyclerView recyclerView)
            {
                // Only grid layouts are replaced, and their span count, orientation and reversal
                // are copied. Linear layouts are left alone.
                if (recyclerView.GetLayoutManager() is not AndroidX.RecyclerView.Widget.GridLayoutManager gridLayoutManager)
                {
                    return;
                }

                // Scroll is read when the handler is mapped, so later changes to Scroll are not
                // applied by this code.
                CollectionViewManager layoutManager = new(recyclerView.Context, gridLayoutManager.SpanCount, gridLayoutManager.Orientation, gridLayoutManager.ReverseLayout, customCollectionView.Scroll);
                recyclerView.SetLayoutManager(layoutManager);
            }
        });
#endif
    }
}
