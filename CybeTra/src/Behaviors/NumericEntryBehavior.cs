using Microsoft.Maui.Controls;
namespace CybeTra.Behaviors
{
    //! <summary>
    //! A <see cref="Behavior{Entry}"/> that enforces numeric input constraints on an <see cref="Entry"/> control.
    //! Ensures that only valid numeric characters are entered while optionally enforcing a maximum value.
    //! </summary>
    public class NumericEntryBehavior : Behavior<Entry>
    {
        public double? MaxValue { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            // Subscribed on attach and removed on detach so the entry does not keep calling a
            // detached behaviour.
            bindable.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(bindable);
        }

        /// <summary>
        /// Cleared input becomes "0"; unparsable input or a value above MaxValue restores the
        /// previous text. Setting Text here re-enters this handler.
        /// </summary>
        protected virtual void OnEntryTextChanged(object? sender, TextChangedEventArgs args)
        {
            if (sender is not Entry entry)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(args.NewTextValue))
            {
                entry.Text = "0";
                return;
            }

            // Parses with the current culture, so the accepted decimal separator depends on the
            // device locale.
            if (double.TryParse(args.NewTextValue, out double num))
            {
                // Enforce maximum value if specified
                if (MaxValue.HasValue && num > MaxValue.Value)
                {
                    entry.Text = args.OldTextValue;
                    return;
                }
            }
            else
            {
                // Invalid input, restore the previous text.
                entry.Text = args.OldTextValue;
            }
        }
    }

}
