/*
 * Adds four bindable properties to the calendar view: two commands, a nullable selected date and
 * an item source. Each pairs a static BindableProperty with a wrapper property that reads and
 * writes through GetValue and SetValue. Because of this, bindings, styles and code all see the
 * same stored value.
 */
using System.Collections;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CybeTra.ContentViews.Calendar 
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CalendarView : ContentView
	{
		/// <summary>
		/// Defaults to null, and no change callback is registered, so assigning a command does
		/// nothing by itself here.
		/// </summary>
		public static BindableProperty UpdateEventsObserverCommandProperty =
			BindableProperty.Create(
				nameof(UpdateEventsObserverCommand),
				typeof(ICommand),
				typeof(CalendarView),
				default(ICommand));
		
		public ICommand UpdateEventsObserverCommand
		{
			// The cast mirrors the ICommand type registered above. A null value passes through it
			// unchanged.
			get => (ICommand)GetValue(UpdateEventsObserverCommandProperty);
			set => SetValue(UpdateEventsObserverCommandProperty, value);
		}

		/// <summary>
		/// Two-way by default, so a date picked in the calendar flows back to the page's bound
		/// property without extra wiring. With no default given, an unset value reads as
		/// null.
		/// </summary>
		public static BindableProperty SelectedDateProperty =
		BindableProperty.Create(
			nameof(SelectedDate),
			typeof(DateTime?),
			typeof(CalendarView),
			defaultBindingMode: BindingMode.TwoWay);

		public DateTime? SelectedDate
		{
			get => (DateTime?)GetValue(SelectedDateProperty);
			set => SetValue(SelectedDateProperty, value);
		}


		public static BindableProperty SelectedDateCommandProperty =
			BindableProperty.Create(
				nameof(SelectedDateCommand),
				typeof(ICommand),
				typeof(CalendarView),
				default(ICommand));

		public ICommand SelectedDateCommand
		{
			get => (ICommand)GetValue(SelectedDateCommandProperty);
			set => SetValue(SelectedDateCommandProperty, value);
		}

		/// <summary>
		/// Typed as non-generic IEnumerable, so any collection can bind. It defaults to null and
		/// binds one-way unless a binding sets another mode.
		/// </summary>
		public static BindableProperty ItemsSourceProperty =
			BindableProperty.Create(
				nameof(ItemsSource),
				typeof(IEnumerable),
				typeof(CalendarView));

		public IEnumerable ItemsSource
		{
			get => (IEnumerable)GetValue(ItemsSourceProperty);
			set => SetValue(ItemsSourceProperty, value);
		}
	}
}
