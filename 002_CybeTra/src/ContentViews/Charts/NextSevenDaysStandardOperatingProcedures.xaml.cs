using CybeTra.Behaviors;
using CybeTra.Core.ViewModels.Recommendations;

namespace CybeTra.ContentViews.Charts;

public partial class NextSevenDaysStandardOperatingProcedures : BaseNextSevenDaysChart
{
}
