/*
 * The tiles are a bindable layout over DataSource.TileReadings inside a wrapping FlexLayout. Each
 * generated DayTileItem gets one reading as its binding context. The edit icon's tap recognizer
 * forwards to EditCommand. Both bindings use the view itself as source, so a page only sets
 * DataSource and EditCommand.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using System.Windows.Input;
using CybeTra.Core.Models;

namespace CybeTra.ContentViews.DayTile;

/// <summary>
/// The phenomena tiles of today: one DayTileItem per tile of DataSource, two a row, and an edit
/// icon that runs EditCommand.
/// </summary>
public class DayTileView : ContentView
{
    public static readonly BindableProperty DataSourceProperty = BindableProperty.Create(nameof(DataSource), typeof(TileComponentModel), typeof(DayTileView));

    public static readonly BindableProperty EditCommandProperty = BindableProperty.Create(nameof(EditCommand), typeof(ICommand), typeof(DayTileView));

    public DayTileView()
    {
        var editIcon = new Microsoft.Maui.Controls.Image
        {
            AutomationId = "EditTilesButton",
            WidthRequest = 24,
            HeightRequest = 24,
            HorizontalOptions = LayoutOptions.End
        };
        // A dynamic resource lets the icon follow the "EditIcon" resource when the app's resources
        // change, for example on a theme switch.
        editIcon.SetDynamicResource(Microsoft.Maui.Controls.Image.SourceProperty, "EditIcon");
        var editTapGestureRecognizer = new TapGestureRecognizer();
        editTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(EditCommand), source: this));
        editIcon.GestureRecognizers.Add(editTapGestureRecognizer);

        var tilesLayout = new FlexLayout
        {
            AutomationId = "DayTilesLayout",
            Wrap = Microsoft.Maui.Layouts.FlexWrap.Wrap,
            Direction = Microsoft.Maui.Layouts.FlexDirection.Row
        };
        BindableLayout.SetItemTemplate(tilesLayout, new DataTemplate(() =>
        {
            var tile = new DayTileItem { Padding = new Thickness(2) };
            // A relative basis of 0.5 gives each tile half the row. With wrapping, tiles run two
            // to a row, so five readings make three rows and the last row holds one tile.
            FlexLayout.SetBasis(tile, new Microsoft.Maui.Layouts.FlexBasis(0.5f, true));
            return tile;
        }));
        // A null DataSource or null TileReadings leaves the layout empty. Setting a new DataSource
        // rebuilds the tiles from its readings.
        tilesLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding($"{nameof(DataSource)}.{nameof(TileComponentModel.TileReadings)}", source: this));

        Content = new VerticalStackLayout
        {
            Padding = new Thickness(10, 0, 10, 10),
            Children = { editIcon, tilesLayout }
        };
    }

    public TileComponentModel DataSource
    {
        get => (TileComponentModel)GetValue(DataSourceProperty);
        set => SetValue(DataSourceProperty, value);
    }

    public ICommand EditCommand
    {
        get => (ICommand)GetValue(EditCommandProperty);
        set => SetValue(EditCommandProperty, value);
    }
}
