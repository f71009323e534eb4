using Microsoft.Maui.Controls;
using CybeTra.Behaviors;
using CybeTra.Core.ViewModels.Recommendations;

namespace CybeTra.ContentViews.Charts;

public partial class NextSevenDaysStandardOperatingProcedures : BaseNextSevenDaysChart
{
    public NextSevenDaysStandardOperatingProcedures()
    {
        InitializeComponent();

        // The XAML declares the item and header templates empty; their content comes from the
        // loaders of this class.
        ((DataTemplate)Resources["DefaultItemTemplate"]).LoadTemplate = LoadStandardOperatingProcedureItem;
        ((DataTemplate)Resources["EmptyItemTemplate"]).LoadTemplate = LoadDataTemplate;
        ((DataTemplate)Resources["BrokenItemTemplate"]).LoadTemplate = CreateWarningIcon;
        ((DataTemplate)Resources["TotalItemTemplate"]).LoadTemplate = CreateTotalItemLabel;
        ((DataTemplate)Resources["DefaultHeaderTemplate"]).LoadTemplate = LoadHeaderItemTemplate;
        ((DataTemplate)Resources["TotalHeaderTemplate"]).LoadTemplate = LoadHeaderItemTemplate;

        // Each procedure row shows its group name, then its hours for today and the next seven days.
        var groupNameTemplate = sopHoursListView.ItemTemplate;
        var availableHoursTemplate = CreateAvailableHoursTemplate();
        sopHoursListView.ItemTemplate = new DataTemplate(() => new VerticalStackLayout
        {
            Children = { (View)groupNameTemplate.CreateContent(), (View)availableHoursTemplate.CreateContent() }
        });
    }

    public double BlockHeight => 30d;

    public double BlockWidth => 30d;

    public double WeekdayHeaderHeightWidth => 30d;

    /// <summary>
    /// Half the header size, so the weekday badge is round.
    /// </summary>
    public float WeekdayHeaderCornerRadius => (float)(WeekdayHeaderHeightWidth / 2);

    public double HeaderListViewHeight => WeekdayHeaderHeightWidth + 10d;
}
