// Stand-in for Prism (Prism.Core, Prism.Maui): IActiveAware, IPageLifecycleAware, IApplicationLifecycleAware, IPageAccessor, written from the project's callers.
using Microsoft.Maui.Controls;

namespace Prism
{
    /// <summary>Set by the navigation service on the pages (and their view models) of a tabbed page as the selected tab changes.</summary>
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}

namespace Prism.AppModel
{
    /// <summary>Called when the page appears or disappears.</summary>
    public interface IPageLifecycleAware
    {
        void OnAppearing();

        void OnDisappearing();
    }

    /// <summary>Called on the pages (and their view models) of a window when the application goes to sleep or resumes.</summary>
    public interface IApplicationLifecycleAware
    {
        void OnResume();

        void OnSleep();
    }
}

namespace Prism.Common
{
    /// <summary>The page a scope (and its navigation service) belongs to.</summary>
    public interface IPageAccessor
    {
        Page Page { get; set; }
    }

    internal sealed class PageAccessor : IPageAccessor
    {
        public Page Page { get; set; }
    }
}
