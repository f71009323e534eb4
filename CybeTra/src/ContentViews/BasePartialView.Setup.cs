/*
 * Abstract ContentView base that calls the overridable Setup when a binding context arrives or
 * Initialize is called, but only while ViewModel is still unset.
 */
using System;
using Common.Phenomena.Responses;
using Microsoft.Maui.Controls;
using CybeTra.Core.Abstractions;

namespace CybeTra.ContentViews;

public abstract class BasePartialView : ContentView
{
    public IPhenomenaViewModel? ViewModel { get; protected set; }

    protected BasePartialView()
    {
        BindingContextChanged += OnBindingContextChanged;
    }

    protected virtual void OnBindingContextChanged(object? sender, EventArgs e)
    {
        // Setup runs again on later binding changes unless it assigns ViewModel.
        if (BindingContext != null && ViewModel == null)
        {
            Setup();
        }
    }

    protected virtual void Setup()
    {
    }

    /// <summary>
    /// The plant argument is not used in this base version.
    /// </summary>
    public virtual void Initialize(Plant plant)
    {
        if (ViewModel == null)
        {
            Setup();
        }
    }
}
