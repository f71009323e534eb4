/*
 * Code-behind for a page whose date pickers send each confirmed date to the page's view model,
 * along with the location that picker is bound to.
 */
using System;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Picker;
using CybeTra.Core.Models.StandardOperatingProcedures;
using CybeTra.Core.ViewModels.Recommendations;
namespace CybeTra.Views.Recommendations;

public partial class RecommendationConfigPage : BaseContentPage
{
	public RecommendationConfigPage()
	{
		InitializeComponent();
	}

	/// <summary>
	/// The date confirmed in a location's picker becomes that location's date.
	/// </summary>
	private void ConfigDatePickerOkButtonClicked(object sender, EventArgs e)
	{
		// Nothing happens unless a date is selected and the page is bound to
		// SOPConfigItemPageViewModel.
		if (sender is SfDatePicker { SelectedDate: DateTime date } datePicker && BindingContext is SOPConfigItemPageViewModel viewModel)
		{
			// The picker's own BindingContext supplies the location, and it becomes null when that
			// context is not one.
			viewModel.SetSopDate(datePicker.BindingContext as StandardOperatingProceduresConfigLocation, date);
		}
	}
}
