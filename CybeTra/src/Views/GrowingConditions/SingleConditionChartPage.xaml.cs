/*
 * Code-behind with no logic of its own; all content comes from the page's XAML markup.
 */
using Mopups.Pages;
using Mopups.Services;

namespace CybeTra.Views.GrowingConditions;

public partial class SingleConditionChartPage : BasePopupPage
{
	public SingleConditionChartPage()
	{
		InitializeComponent();
	}
}
