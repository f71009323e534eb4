/*
 * Base page that content pages derive from. Its constructor applies the shared page style, hides
 * the navigation bar and turns on the iOS safe area. It implements the Prism navigation callbacks
 * as empty virtual hooks for subclasses. It passes its binding context down to each entry in
 * Bindings. When it appears inside a NavigationPage, it sets that parent's bar colours.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Prism.Navigation;
using CybeTra.Common.Helpers;
using CybeTra.Core.ViewModels;
using CybeTra.Resources;
using NavigationPage = Microsoft.Maui.Controls.NavigationPage;

namespace CybeTra.Views
{
    public class BaseContentPage : ContentPage, INavigationAware, INavigatedAware
    {
        public BaseContentPage()
        {
            // The cast with as leaves Style null when the resource is missing or is not a Style.
            Style = ResourceDictionaries.StyleResourcesDictionary["BaseContentPageStyle"] as Style;

            NavigationPage.SetHasNavigationBar(this, false);
            Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Microsoft.Maui.Controls.PlatformConfiguration.iOS>(), true);
        }

        #region - Properties -

        /// <summary>
        /// Null when the binding context is absent or is not a BaseViewModel.
        /// </summary>
        protected BaseViewModel BaseViewModel => BindingContext as BaseViewModel;

        /// <summary>
        /// Named page commands mapped to view model commands; they bind against the page's binding
        /// context.
        /// </summary>
        public IList<BindingsMap> Bindings { get; } = new List<BindingsMap>();

        public bool HasNavigationBar
        {
            get => NavigationPage.GetHasNavigationBar(this);
            set => NavigationPage.SetHasNavigationBar(this, value);
        }

        /// <summary>
        /// The bar colour while this page is shown; the default navigation bar colour when not set.
        /// </summary>
        public Microsoft.Maui.Graphics.Color BarBackgroundColor { get; set; }

        #endregion

        #region - Overrides - 

        /// <summary>
        /// Empty so that subclasses override only the navigation callbacks they need.
        /// </summary>
        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatingTo(INavigationParameters parameters)
        {
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Bindings entries are not children in the visual tree, so they do not inherit the
            // context on their own. Entries added after a context change get the context only at
            // the next change.
            foreach (var bindingsMap in Bindings)
            {
                SetInheritedBindingContext(bindingsMap, BindingContext);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The bar colours are set on each appearance because the parent NavigationPage is
            // shared by its pages. Without this step, the previous page's colours would remain.
            if (Parent is NavigationPage navigationPage)
            {
                // With BarBackgroundColor null, the shared navigation bar colour is used.
                navigationPage.BarBackgroundColor = BarBackgroundColor ?? ResourceDictionaries.Colors.NavigationBarBackgroundColor;
                navigationPage.BarTextColor = (Microsoft.Maui.Graphics.Color)ResourceDictionaries.ColorResourcesDictionary["White"];
            }
        }

        #endregion
    }
}
