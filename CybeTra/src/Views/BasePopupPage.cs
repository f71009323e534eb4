/*
 * Base popup page that applies the popup style, hides the navigation bar and keeps the page itself
 * out of the accessibility tree. When its binding context becomes an IPopupViewModel and
 * CloseWhenBackgroundIsClicked is true, it attaches one EventToCommandBehavior. That behaviour
 * runs the view model's ClosePopupCommand on BackgroundClicked.
 */
using Microsoft.Maui.Controls;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Resources;
using System.Linq;
using Prism.Behaviors;
using Mopups.Pages;
using System.Windows.Input;

namespace CybeTra.Views
{
    public class BasePopupPage : PopupPage
    {
        #region - Properties -

        private const string BackgroundClickedEventName = "BackgroundClicked";
        #endregion

        public BasePopupPage()
        {
            Microsoft.Maui.Controls.NavigationPage.SetHasNavigationBar(this, false);
            Style = ResourceDictionaries.StyleResourcesDictionary["BasePopupPageStyle"] as Style;

            AutomationId = nameof(BasePopupPage);
            SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
        }

        #region - Overrides -

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Other binding contexts get no close behaviour.
            if (BindingContext is not IPopupViewModel viewModel)
            {
                return;
            }

            if (CloseWhenBackgroundIsClicked is false)
            {
                return;
            }

            // The binding context can change more than once. This check stops a second behaviour
            // that would run the close command twice.
            if (Behaviors.OfType<EventToCommandBehavior>().Any(b => string.Equals(b.EventName, BackgroundClickedEventName)))
            {
                return;
            }

            Behaviors.Add(new EventToCommandBehavior
            {
                // [WORKAROUND]: Instead of using HandlerBackButtonTapped we use BackgroundClicked because its not implemented right now by Mopups.
                EventName = BackgroundClickedEventName,
                Command = (ICommand)viewModel.ClosePopupCommand
            });
        }
        #endregion
    }
}
