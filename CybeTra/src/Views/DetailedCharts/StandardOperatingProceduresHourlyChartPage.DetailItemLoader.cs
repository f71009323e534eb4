/*
 * Builds in code the view tree for one detail item of the hourly chart: a three-row grid holding a
 * tappable header with an expand icon and label, a horizontal row of hourly cells, and a
 * conditions list shown only while the item is expanded. Most bindings resolve against the item's
 * own binding context, but the expand command is reached through root. FindResource looks up page
 * resources before application resources, and ConditionItemLoader gets the same root.
 */
using FFImageLoading.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace CybeTra.Views.DetailedCharts;

public partial class StandardOperatingProceduresHourlyChartPage
{
	private sealed partial class DetailItemLoader
	{
		/// <summary>
		/// Creates fresh views on every call and shares no instances between items, so it can serve
		/// as a DataTemplate factory.
		/// </summary>
		internal object LoadDataTemplate()
		{
			// The header and hourly rows size to their content, and the conditions row takes
			// whatever height remains.
			Grid detailItemGrid = new Grid
			{
				AutomationId = "DetailItemGrid",
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Star }
				}
			};
			AutomationProperties.SetIsInAccessibleTree(detailItemGrid, false);

			StackLayout headerStackLayout = new StackLayout
			{
				Margin = (Thickness)FindResource("HalfDefaultMarginTopBottom"),
				AutomationId = "DetailItemHeaderStackLayout",
				Orientation = StackOrientation.Horizontal,
				Spacing = 4.0
			};
			AutomationProperties.SetIsInAccessibleTree(headerStackLayout, false);

			TapGestureRecognizer headerGestureRecognizer = new TapGestureRecognizer
			{
				AutomationId = "DetailItemHeaderGestureRecognizer"
			};
			AutomationProperties.SetIsInAccessibleTree(headerGestureRecognizer, false);
			// The command is bound through root's BindingContext and not the item, so taps reach
			// the command on root's context. The item's PhenomenaID is passed as the parameter so
			// the command knows which item to toggle.
			headerGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ExpandCommand", source: root));
			headerGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("PhenomenaID"));
			headerStackLayout.GestureRecognizers.Add(headerGestureRecognizer);

			CachedImage expandImage = new CachedImage
			{
				AutomationId = "DetailItemHeaderExpandImage",
				HorizontalOptions = LayoutOptions.Start
			};
			AutomationProperties.SetIsInAccessibleTree(expandImage, false);
			// Opacity follows IsActivity through the BoolToTransparentConverter resource, so the
			// icon's visibility tracks activity without removing it from the layout.
			expandImage.SetBinding(VisualElement.OpacityProperty, new Binding("IsActivity", BindingMode.OneWay, (IValueConverter)FindResource("BoolToTransparentConverter")));
			expandImage.SetValue(CachedImage.SourceProperty, FindResource("CircularExpandIcon"));
			expandImage.SetValue(VisualElement.StyleProperty, FindResource("ExpandIconStyle"));

			// This trigger and the one below rotate the icon to 0 degrees when collapsed and 180
			// degrees when expanded, flipping its direction.
			DataTrigger collapsedTrigger = new DataTrigger(typeof(CachedImage))
			{
				Binding = new Binding("IsExpanded", BindingMode.OneWay),
				Value = "False"
			};
			collapsedTrigger.Setters.Add(new Setter { Property = VisualElement.RotationProperty, Value = 0.0 });
			expandImage.Triggers.Add(collapsedTrigger);

			DataTrigger expandedTrigger = new DataTrigger(typeof(CachedImage))
			{
				Binding = new Binding("IsExpanded", BindingMode.OneWay),
				Value = "True"
			};
			expandedTrigger.Setters.Add(new Setter { Property = VisualElement.RotationProperty, Value = 180.0 });
			expandImage.Triggers.Add(expandedTrigger);
			headerStackLayout.Children.Add(expandImage);

			Label headerLabel = new Label
			{
				AutomationId = "DetailItemHeaderLabel",
				VerticalOptions = LayoutOptions.Center
			};
			headerLabel.SetBinding(Label.TextProperty, new Binding("RuleNameAndTotalIdealSprayingTimeDisplayText"));
			headerStackLayout.Children.Add(headerLabel);
			detailItemGrid.Children.Add(headerStackLayout);

			StackLayout twentyFourHoursDataStackLayout = new StackLayout
			{
				AutomationId = "DetailItemTwentyFourHoursDataStackLayout",
				HeightRequest = (double)FindResource("DefaultTableCellHeight"),
				Orientation = StackOrientation.Horizontal,
				Spacing = 1.0
			};
			// The header has no row set, so it stays in row 0. This row and the conditions row are
			// placed explicitly.
			Grid.SetRow(twentyFourHoursDataStackLayout, 1);
			AutomationProperties.SetIsInAccessibleTree(twentyFourHoursDataStackLayout, false);
			// A resource template selector chooses the view for each hourly entry, so entries can
			// render differently.
			twentyFourHoursDataStackLayout.SetValue(BindableLayout.ItemTemplateSelectorProperty, FindResource("standardOperatingProceduresHourlyDataTemplateSelector"));
			twentyFourHoursDataStackLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("TwentyFourHoursData"));
			detailItemGrid.Children.Add(twentyFourHoursDataStackLayout);

			// The list starts hidden. The trigger below shows it while IsExpanded is true, and the
			// view returns to hidden when the trigger stops matching.
			StackLayout conditionsStackLayout = new StackLayout
			{
				AutomationId = "DetailItemConditionsStackLayout",
				IsVisible = false,
				Orientation = StackOrientation.Vertical
			};
			Grid.SetRow(conditionsStackLayout, 2);
			AutomationProperties.SetIsInAccessibleTree(conditionsStackLayout, false);
			conditionsStackLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Conditions"));
			// Passing root lets condition items resolve resources and root-sourced bindings in the
			// same way as this loader.
			ConditionItemLoader conditionItemTemplate = new ConditionItemLoader();
			conditionItemTemplate.root = root;
			BindableLayout.SetItemTemplate(conditionsStackLayout, new DataTemplate(conditionItemTemplate.LoadDataTemplate));

			DataTrigger conditionsVisibleTrigger = new DataTrigger(typeof(StackLayout))
			{
				Binding = new Binding("IsExpanded", BindingMode.OneWay),
				Value = "True"
			};
			conditionsVisibleTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
			conditionsStackLayout.Triggers.Add(conditionsVisibleTrigger);
			detailItemGrid.Children.Add(conditionsStackLayout);

			return detailItemGrid;
		}

		/// <summary>
		/// A null root skips the local lookup. A key that is missing from the page falls back to
		/// the application dictionary's indexer, which is used without a check. The callers' casts
		/// also require each resource to have the expected type.
		/// </summary>
		private object FindResource(string key)
		{
			if (root != null && root.Resources.TryGetValue(key, out object value))
			{
				return value;
			}
			return Application.Current.Resources[key];
		}
	}
}
