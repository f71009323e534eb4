using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace CybeTra.Common.Helpers
{
    /// <summary>
    /// Maps a named command of the page (Map, such as "NotificationBellCommand") to the view model's
    /// command bound to TargetCommand.
    /// </summary>
    public class BindingsMap : BindableObject
    {
        public static readonly BindableProperty TargetCommandProperty =
            BindableProperty.Create(nameof(TargetCommand), typeof(ICommand), typeof(BindingsMap));

        public string Map { get; set; }

        public ICommand TargetCommand
        {
            get => (ICommand)GetValue(TargetCommandProperty);
            set => SetValue(TargetCommandProperty, value);
        }
    }
}
