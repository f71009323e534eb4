using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Prism.Navigation;
using CybeTra.Core.ViewModels;
using CybeTra.Resources;

namespace CybeTra.Views
{
    /// <summary>
    /// Navigation callbacks are empty virtual hooks so derived pages override only the ones they
    /// need.
    /// </summary>
    public class BaseContentPage : ContentPage, INavigationAware, INavigatedAware
    {
        public BaseContentPage()
        {
            // The cast yields null when the key maps to something other than a Style, leaving the
            // page unstyled; a missing key throws instead.
            Style = ResourceDictionaries.StyleResourcesDictionary["BaseContentPageStyle"] as Style;

            NavigationPage.SetHasNavigationBar(this, false);
            Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Microsoft.Maui.Controls.PlatformConfiguration.iOS>(), true);
        }

        #region - Properties -

        /// <summary>
        /// Null when no binding context is set or it is not a BaseViewModel.
        /// </summary>
        protected BaseViewModel BaseViewModel => BindingContext as BaseViewModel;

        #endregion

        #region - Overrides - 

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatingTo(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Bar colours are set on each appearance because the parent NavigationPage is shared, so
        /// the last page shown decides its colours.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Parent is NavigationPage navigationPage)
            {
                navigationPage.BarBackgroundColor = ResourceDictionaries.Colors.NavigationBarBackgroundColor;
                navigationPage.BarTextColor = (Microsoft.Maui.Graphics.Color)ResourceDictionaries.ColorResourcesDictionary["White"];
            }
        }

        #endregion
    }
}
