/*
 * A ViewCell whose constructor adds nothing beyond the base cell.
 */
using Microsoft.Maui.Controls;
namespace CybeTra.Controls;

public class NonSelectableViewCell : ViewCell
{
    public NonSelectableViewCell()
    {
    }   
}
