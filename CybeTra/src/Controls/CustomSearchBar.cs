/*
 * Search bar that, on each construction, appends a mapping to the shared SearchBarHandler mapper
 * under its own type name.
 */
using Microsoft.Maui;
namespace CybeTra.Controls;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Handlers;

public class CustomSearchBar : SearchBar
{
    public CustomSearchBar()
    {
        this.ModifySearchBar();
    }

    private void ModifySearchBar()
    {
        SearchBarHandler.Mapper.AppendToMapping(nameof(CustomSearchBar), (handler, view) =>
        {
        });
    }
}
