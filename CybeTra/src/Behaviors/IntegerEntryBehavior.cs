using Microsoft.Maui.Controls;
namespace CybeTra.Behaviors
{
    //! <summary>
    //! A <see cref="Behavior{Entry}"/> that enforces numeric input constraints on an <see cref="Entry"/> control.
    //! Ensures that only valid numeric characters are entered while optionally enforcing a maximum value.
    //! </summary>
    public class IntegerEntryBehavior : NumericEntryBehavior
    {
        /// <summary>
        /// Same rules as the base class, but only whole numbers that fit in an int are accepted, so
        /// decimals restore the old text.
        /// </summary>
        protected override void OnEntryTextChanged(object? sender, TextChangedEventArgs args)
        {
            if (sender is not Entry entry)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(args?.NewTextValue))
            {
                // Setting Text raises TextChanged again; "0" parses, so the handler stops on the
                // second pass.
                entry.Text = "0";
                return;
            }

            if (int.TryParse(args?.NewTextValue, out int num))
            {
                // Enforce maximum value if specified
                if (MaxValue.HasValue && num > MaxValue.Value)
                {
                    entry.Text = args?.OldTextValue;
                    return;
                }
            }
            else
            {
                // Invalid input, restore the previous text.
                entry.Text = args?.OldTextValue;
            }
        }
    }
}
