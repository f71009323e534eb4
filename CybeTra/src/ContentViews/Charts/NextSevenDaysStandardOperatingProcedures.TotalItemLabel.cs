/*
 * Builds a black, centred label showing an item's hours followed by a translated short hour
 * suffix, with its height and width bound to this chart's BlockHeight and BlockWidth.
 */
using Microsoft.Maui.Controls.Xaml;
using CybeTra.Core.Models.StandardOperatingProcedures;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Controls;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using CybeTra.Common.Helpers;

namespace CybeTra.ContentViews.Charts;

public partial class NextSevenDaysStandardOperatingProcedures : BaseNextSevenDaysChart
{
	private Label CreateTotalItemLabel()
	{
		var label = new Label
		{
			AutomationId = "SOPTotalItemLabel",
			BackgroundColor = Colors.Black,
			HorizontalOptions = LayoutOptions.Start,
			HorizontalTextAlignment = TextAlignment.Center,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			VerticalTextAlignment = TextAlignment.Center
		};

		label.SetBinding(VisualElement.HeightRequestProperty, new Binding("BlockHeight", source: this));

		// Checks this view's resources first, then the application's. If neither holds
		// PumpkinOrange, or there is no current application, textColor is left null and is still
		// applied.
		if (!Resources.TryGetValue("PumpkinOrange", out var textColor))
			Application.Current?.Resources.TryGetValue("PumpkinOrange", out textColor);
		label.SetValue(Label.TextColorProperty, textColor);

		label.SetBinding(VisualElement.WidthRequestProperty, new Binding("BlockWidth", source: this));

		var hoursSpan = new Span();
		// This binding has no explicit source, so the path resolves against the BindingContext the
		// span inherits from the label.
		hoursSpan.SetBinding(Span.TextProperty, nameof(NextSevenDaysDetailItem.Hours));

		var hourShortSpan = new Span();
		// The suffix is resolved once here by invoking the extension directly with no service
		// provider, rather than through a binding.
		var hourShortText = ((IMarkupExtension)new TranslateExtension { Text = "HourShortText" }).ProvideValue(null);
		hourShortSpan.SetValue(Span.TextProperty, hourShortText);

		var formattedText = new FormattedString();
		formattedText.Spans.Add(hoursSpan);
		formattedText.Spans.Add(hourShortSpan);
		label.FormattedText = formattedText;

		return label;
	}
}
