// Stand-in for the Mopups package: the popup page type (Mopups.Pages.PopupPage).
using Microsoft.Maui.Controls;

namespace Mopups.Pages
{
    /// <summary>A page shown over the current one by <see cref="Mopups.Services.MopupService"/>.</summary>
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        /// <summary>Whether a tap outside the popup's content closes it.</summary>
        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        /// <summary>Raised when the user taps outside the popup's content.</summary>
        public event EventHandler BackgroundClicked;

        /// <summary>
        /// The user taps outside the popup's content (the host calls this): raises
        /// <see cref="BackgroundClicked"/>, then closes the popup if <see cref="CloseWhenBackgroundIsClicked"/>
        /// and it is still open.
        /// </summary>
        public async Task SendBackgroundClick()
        {
            BackgroundClicked?.Invoke(this, EventArgs.Empty);
            if (CloseWhenBackgroundIsClicked)
            {
                await Services.MopupService.Instance.RemovePageAsync(this);
            }
        }
    }
}
