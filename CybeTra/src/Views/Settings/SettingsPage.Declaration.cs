using CybeTra.Core.ViewModels.Settings;

namespace CybeTra.Views.Settings;

public partial class SettingsPage : BaseContentPage
{
}
