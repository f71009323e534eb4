using System;
using System.Diagnostics.CodeAnalysis;
using FFImageLoading.Maui;
using FFImageLoading.Transformations;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using CybeTra.Common.Helpers;
using CybeTra.ContentViews;
using CybeTra.Core.Common.VisualStates;
using CybeTra.DataTemplateSelectors;
namespace CybeTra.Views.Recommendations;

public partial class RecommendationConfigPage : BaseContentPage
{
	/// <summary>
	/// Builds the page in code; templates must be registered before the selector reads them, and
	/// FindResource falls back to application resources when the page lacks a key.
	/// </summary>
	[MemberNotNull(nameof(ListView))]
	private void InitializeComponent()
	{
		object FindResource(string key) =>
			Resources.TryGetValue(key, out var value) ? value : Application.Current!.Resources[key];

		object Translate(string key) =>
			((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null!);

		DataTrigger CreateVisibilityTrigger(Type targetType, StandardOperatingProceduresHourlyData.DataAvailability state, bool isVisible)
		{
			var trigger = new DataTrigger(targetType)
			{
				Binding = new Binding("DataAvailabilityState", BindingMode.TwoWay),
				Value = state
			};
			trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = isVisible });
			return trigger;
		}

		var rootGrid = new Grid();
		var frame = new Frame();
		var contentGrid = new Grid();
		var titleLabel = new Label();
		var editIcon = new CachedImage();
		var editTapGesture = new TapGestureRecognizer();
		var separator = new BoxView();
		var listView = new CollectionView();
		var confirmButton = new Button();
		var feedbackView = new FeedbackView();
		var loadingIndicator = new ActivityIndicator();

		var nameScope = Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this) ?? new Microsoft.Maui.Controls.Internals.NameScope();
		Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);
		nameScope.RegisterName("ListView", listView);
		if (listView.StyleId == null)
		{
			listView.StyleId = "ListView";
		}
		ListView = listView;

		SetBinding(Page.TitleProperty, new Binding("RecommendationTitle"));
		NavigationPage.SetHasNavigationBar(this, true);

		var configBoldText = new Style(typeof(Label));
		configBoldText.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindResource("BoldFontFamily") });
		configBoldText.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
		configBoldText.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
		Resources.Add("ConfigBoldText", configBoldText);

		var normalText = new Style(typeof(Label));
		normalText.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
		normalText.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
		Resources.Add("NormalText", normalText);

		var configEditTemplate = new DataTemplate(LoadConfigEditTemplate);
		Resources.Add("ConfigEditTemplate", configEditTemplate);
		var configReadOnlyTemplate = new DataTemplate(LoadConfigReadOnlyTemplate);
		Resources.Add("ConfigReadOnlyTemplate", configReadOnlyTemplate);

		var templateSelector = new SopConfigTemplateSelector
		{
			ReadOnlyModeTemplate = (DataTemplate)FindResource("ConfigReadOnlyTemplate"),
			EditModeTemplate = (DataTemplate)FindResource("ConfigEditTemplate")
		};
		Resources.Add("SopConfigTemplateSelector", templateSelector);

		rootGrid.RowDefinitions = new RowDefinitionCollection(
			new RowDefinition(GridLength.Star),
			new RowDefinition(GridLength.Auto));

		frame.Padding = new Thickness(15, 10);
		frame.Margin = new Thickness(10, 15);
		frame.HasShadow = false;
		frame.SetValue(VisualElement.BackgroundColorProperty, FindResource("ComponentBackgroundColor"));
		frame.CornerRadius = 6f;
		frame.IsClippedToBounds = true;
		frame.Triggers.Add(CreateVisibilityTrigger(typeof(Frame), StandardOperatingProceduresHourlyData.DataAvailability.DataLoadingError, false));

		contentGrid.RowSpacing = 8;
		contentGrid.ColumnDefinitions = new ColumnDefinitionCollection(
			new ColumnDefinition(GridLength.Star),
			new ColumnDefinition(GridLength.Auto));
		contentGrid.RowDefinitions = new RowDefinitionCollection(
			new RowDefinition(new GridLength(40)),
			new RowDefinition(new GridLength(1)),
			new RowDefinition(GridLength.Star));

		titleLabel.Text = "First Biofix date";
		titleLabel.SetValue(VisualElement.StyleProperty, FindResource("ConfigBoldText"));
		contentGrid.Children.Add(titleLabel);

		editIcon.Aspect = Aspect.AspectFit;
		Grid.SetColumn(editIcon, 1);
		editIcon.SetValue(CachedImage.SourceProperty, FindResource("EditIcon"));
		editIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEditMode", converter: (IValueConverter)FindResource("InverseBoolConverter")));
		editIcon.Transformations.Add(new TintTransformation
		{
			EnableSolidColor = true,
			HexColor = (string)FindResource("WhiteHex")
		});
		editTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ShowEditModeCommand"));
		editIcon.GestureRecognizers.Add(editTapGesture);
		contentGrid.Children.Add(editIcon);

		Grid.SetRow(separator, 1);
		Grid.SetColumnSpan(separator, 2);
		separator.BackgroundColor = Color.FromArgb("#50516B");
		contentGrid.Children.Add(separator);

		listView.Margin = new Thickness(0, 24, 0, 0);
		Grid.SetRow(listView, 2);
		Grid.SetColumnSpan(listView, 2);
		listView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("SopConfigs"));
		listView.SetValue(ItemsView.ItemTemplateProperty, FindResource("SopConfigTemplateSelector"));
		contentGrid.Children.Add(listView);

		frame.Content = contentGrid;
		rootGrid.Children.Add(frame);

		Grid.SetRow(confirmButton, 1);
		confirmButton.Margin = new Thickness(10, 0);
		confirmButton.SetBinding(Button.CommandProperty, new Binding("UpdateSopConfigsCommand"));
		confirmButton.SetValue(VisualElement.StyleProperty, FindResource("ChartClosePopupButtonStyle"));
		confirmButton.SetValue(Button.TextProperty, Translate("ConfirmButtonTitle"));
		confirmButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEditMode"));
		rootGrid.Children.Add(confirmButton);

		feedbackView.SetValue(FeedbackView.TitleProperty, Translate("SopConfigLoadErrorTitle"));
		Grid.SetRow(feedbackView, 0);
		feedbackView.Margin = (Thickness)FindResource("WeatherForecastErrorMessagePadding");
		feedbackView.SetBinding(FeedbackView.ActionButtonCommandProperty, new Binding("RefreshDataCommand", BindingMode.TwoWay));
		feedbackView.SetValue(FeedbackView.ActionButtonTextProperty, Translate("NotificationsLoadingDataErrorActionButtonText"));
		feedbackView.SetValue(FeedbackView.DetailProperty, Translate("NotificationsLoadDataErrorMessage"));
		feedbackView.SetValue(FeedbackView.IconProperty, FindResource("WarningIcon"));
		feedbackView.SetValue(FeedbackView.IconTintHexProperty, FindResource("PumpkinOrangeHex"));
		feedbackView.IsVisible = false;
		feedbackView.Triggers.Add(CreateVisibilityTrigger(typeof(FeedbackView), StandardOperatingProceduresHourlyData.DataAvailability.DataLoadingError, true));
		feedbackView.Triggers.Add(CreateVisibilityTrigger(typeof(FeedbackView), StandardOperatingProceduresHourlyData.DataAvailability.Loading, false));
		rootGrid.Children.Add(feedbackView);

		Grid.SetRowSpan(loadingIndicator, 2);
		loadingIndicator.HorizontalOptions = LayoutOptions.CenterAndExpand;
		loadingIndicator.VerticalOptions = LayoutOptions.CenterAndExpand;
		loadingIndicator.IsRunning = true;
		loadingIndicator.IsVisible = false;
		loadingIndicator.SetValue(VisualElement.StyleProperty, FindResource("LoadingIndicatorStyle"));
		loadingIndicator.Triggers.Add(CreateVisibilityTrigger(typeof(ActivityIndicator), StandardOperatingProceduresHourlyData.DataAvailability.Loading, true));
		loadingIndicator.Triggers.Add(CreateVisibilityTrigger(typeof(ActivityIndicator), StandardOperatingProceduresHourlyData.DataAvailability.HasData, false));
		loadingIndicator.Triggers.Add(CreateVisibilityTrigger(typeof(ActivityIndicator), StandardOperatingProceduresHourlyData.DataAvailability.DataLoadingError, false));
		rootGrid.Children.Add(loadingIndicator);

		Content = rootGrid;
	}
}
