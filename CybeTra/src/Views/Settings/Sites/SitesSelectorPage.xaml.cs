/*
 * On a system back press, runs the bound view model's go-back logic before default navigation.
 */
using CybeTra.Core.ViewModels.Settings.Sites;

namespace CybeTra.Views.Settings.Sites;

public partial class SitesSelectorPage : BaseContentPage
{
	public SitesSelectorPage()
	{
		InitializeComponent();
	}

	protected override bool OnBackButtonPressed()
	{
		if (BindingContext is SitesSelectorViewModel viewModel)
		{
			viewModel.ExecuteGoBackCommand();
		}
		// Returning false leaves the platform's default back navigation in place.
		return false;
	}
}
