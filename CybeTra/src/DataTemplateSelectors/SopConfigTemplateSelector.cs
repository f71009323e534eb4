using Microsoft.Maui.Controls;

using Microsoft.Maui.Controls;
using CybeTra.Core.Models.StandardOperatingProcedures;

namespace CybeTra.DataTemplateSelectors;

/// <summary>
/// Picks the edit template for a configuration entry in edit mode, the read-only one otherwise.
/// </summary>
public class SopConfigTemplateSelector : DataTemplateSelector
{
    public DataTemplate ReadOnlyModeTemplate { get; set; }

    public DataTemplate EditModeTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        return item is StandardOperatingProceduresConfigLocation { IsEditMode: true } ? EditModeTemplate : ReadOnlyModeTemplate;
    }
}
