/*
 * Lets the user reorder phenomena stream tiles by drag and drop, then hands each dropped item's
 * old and new positions to the bound view model.
 */
namespace CybeTra.Views.GrowingConditions;

public partial class GrowingConditionsTilesConfigurationPage : BaseContentPage
{
    #region Constructor
    public GrowingConditionsTilesConfigurationPage()
    {
        InitializeComponent();
        // Makes the list reorder its bound collection itself when an item is dropped.
        PhenomenaStreamsList.DragDropController.UpdateSource = true;
    }
    #endregion

    #region Properties
    private CybeTra.Core.ViewModels.GrowingConditions.GrowingConditionsTilesConfigurationViewModel CurrentViewModel => BindingContext as CybeTra.Core.ViewModels.GrowingConditions.GrowingConditionsTilesConfigurationViewModel;
    #endregion

    #region Event Handlers
    private async void HandleItemDragging(object sender, Syncfusion.Maui.ListView.ItemDraggingEventArgs e)
    {
        // Only the drop finishes a move, so start and in-progress drag events are ignored. The
        // view model takes the new index first and the old index second.
        if (e.Action == Syncfusion.Maui.ListView.DragAction.Drop)
        {
            await CurrentViewModel.UpdatePhenomenaStreamTileConfigurationOrder(e.NewIndex, e.OldIndex);
        }
    }
    #endregion
}
