using CybeTra.Core.ViewModels;

namespace CybeTra.Views
{
	public partial class AppUpdatePage : BasePopupPage
	{
		public AppUpdatePage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returning true marks the press as handled, so the popup stays open.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			// Fix for Android: Don't allow to go back when presses xBack button.
			return true;
		}
	}
}
