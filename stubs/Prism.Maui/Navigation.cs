// Stand-in for Prism (Prism.Maui): INavigationService and PageNavigationService (URI navigation over MAUI pages), IWindowManager and the page registry, written from the project's callers.
using System.Runtime.CompilerServices;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Prism.AppModel;
using Prism.Common;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation.Xaml;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        Task<INavigationResult> NavigateAsync(Uri uri, INavigationParameters parameters);

        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);
    }

    public static class INavigationServiceExtensions
    {
        public static Task<INavigationResult> NavigateAsync(this INavigationService navigationService, string name, INavigationParameters parameters = null)
        {
            return navigationService.NavigateAsync(new Uri(name, UriKind.Relative), parameters);
        }

        public static Task<INavigationResult> GoBackAsync(this INavigationService navigationService)
        {
            return navigationService.GoBackAsync(null);
        }
    }

    /// <summary>The application's windows; the last one created is the current one.</summary>
    public interface IWindowManager
    {
        IReadOnlyList<Window> Windows { get; }

        Window Current { get; }
    }

    internal sealed class WindowManager : IWindowManager
    {
        private readonly List<Window> windows = new();

        public IReadOnlyList<Window> Windows => windows;

        public Window Current => windows.LastOrDefault();

        internal void Add(Window window)
        {
            if (!windows.Contains(window))
            {
                windows.Add(window);
                window.Destroying += (_, _) => windows.Remove(window);
            }
        }
    }

    /// <summary>The pages registered for navigation, by name (the page type's name); the last registration of a name wins.</summary>
    public sealed class NavigationRegistry
    {
        private readonly Dictionary<string, (Type View, Type ViewModel)> registrations = new();

        internal void Register(string name, Type view, Type viewModel) => registrations[name] = (view, viewModel);

        internal bool TryGet(string name, out (Type View, Type ViewModel) registration) => registrations.TryGetValue(name, out registration);

        internal Type GetViewModelType(Type view)
        {
            return registrations.Values.Where(r => r.View == view).Select(r => r.ViewModel).LastOrDefault(vm => vm != null);
        }
    }

    /// <summary>
    /// Navigates from the page it is bound to (through <see cref="IPageAccessor"/>), or from the
    /// visible page of the current window when it is bound to none. A URI is a list of page names
    /// separated by "/"; a leading "/" replaces the window's page. "NavigationPage/X" wraps X in a
    /// navigation page; a tabbed page takes its tabs from "createTab=[NavigationPage|]X" and the
    /// selected one from "selectedTab=[NavigationPage|]X". A page is pushed on the navigation page
    /// that holds the current page, else shown modally. Each page gets its own scope, its view
    /// model from the container as its binding context, and the navigation calls.
    /// </summary>
    public class PageNavigationService : INavigationService, IPageAccessor
    {
        private const string NavigationPageName = "NavigationPage";
        private const string TabbedPageName = "TabbedPage";
        private const string CreateTabKey = "createTab";
        private const string SelectedTabKey = "selectedTab";

        private static readonly ConditionalWeakTable<Page, IServiceScope> PageScopes = new();

        private readonly PrismContainer container;
        private readonly IWindowManager windowManager;
        private readonly IEventAggregator eventAggregator;
        private readonly IPageAccessor pageAccessor;

        public PageNavigationService(IContainerProvider container, IWindowManager windowManager, IEventAggregator eventAggregator, IPageAccessor pageAccessor)
        {
            this.container = container as PrismContainer ?? (PrismContainer)ContainerLocator.Container;
            this.windowManager = windowManager;
            this.eventAggregator = eventAggregator;
            this.pageAccessor = pageAccessor;
        }

        public NavigationRegistry Registry => container.Registry;

        public Page Page
        {
            get => pageAccessor.Page;
            set => pageAccessor.Page = value;
        }

        public virtual async Task<INavigationResult> NavigateAsync(Uri uri, INavigationParameters parameters)
        {
            INavigationResult result;
            try
            {
                await ProcessNavigation(uri, parameters);
                result = new NavigationResult();
            }
            catch (Exception exception)
            {
                result = new NavigationResult(exception);
            }

            Report(NavigationRequestType.Navigate, result);
            return result;
        }

        public virtual async Task<INavigationResult> GoBackAsync(INavigationParameters parameters)
        {
            INavigationResult result;
            try
            {
                await ProcessGoBack(parameters);
                result = new NavigationResult();
            }
            catch (Exception exception)
            {
                result = new NavigationResult(exception);
            }

            Report(NavigationRequestType.GoBack, result);
            return result;
        }

        /// <summary>
        /// Shows <paramref name="page"/> from <paramref name="currentPage"/>: on the navigation page
        /// holding the current page (before its last page when <paramref name="insertBeforeLast"/>;
        /// removing <paramref name="navigationOffset"/> pages below the new one), or modally when
        /// asked, when the page is itself a navigation page, or when there is no navigation page.
        /// </summary>
        protected virtual async Task DoPush(Page currentPage, Page page, bool? useModalNavigation, bool? animated, bool insertBeforeLast = false, int navigationOffset = 0)
        {
            var navigationPage = currentPage as NavigationPage ?? currentPage?.Parent as NavigationPage;
            var modal = useModalNavigation ?? (navigationPage == null || page is NavigationPage);

            if (modal)
            {
                var window = currentPage?.Window ?? windowManager.Current
                    ?? throw new InvalidOperationException("There is no window to show the page in.");
                await window.Navigation.PushModalAsync(page, animated ?? true);
                return;
            }

            var navigation = navigationPage.Navigation;
            if (insertBeforeLast && navigation.NavigationStack.Count > 0)
            {
                navigation.InsertPageBefore(page, navigation.NavigationStack[^1]);
                return;
            }

            await navigationPage.PushAsync(page, animated ?? true);
            for (var i = 0; i < navigationOffset && navigation.NavigationStack.Count > 1; i++)
            {
                navigation.RemovePage(navigation.NavigationStack[^2]);
            }
        }

        private async Task ProcessNavigation(Uri uri, INavigationParameters parameters)
        {
            var text = uri.OriginalString;
            var segments = text.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(ParseSegment).ToList();
            if (segments.Count == 0)
            {
                throw new ArgumentException($"The navigation URI '{text}' names no page.", nameof(uri));
            }

            var given = parameters as NavigationParameters ?? new NavigationParameters().With(parameters, NavigationMode.New);
            var window = Page?.Window ?? windowManager.Current;
            var currentPage = Page ?? GetVisiblePage(window);
            var absolute = text.StartsWith('/') || currentPage == null || currentPage is WindowPlaceholderPage;

            // The pages to tell about the navigation once they are shown, with their parameters.
            var created = new List<(Page Page, NavigationParameters Parameters)>();
            var queue = new Queue<(string Name, NavigationParameters Query)>(segments);

            Page leaving;
            Page from;
            var oldPages = new List<Page>();
            if (absolute)
            {
                if (window == null)
                {
                    throw new InvalidOperationException("There is no window to navigate in.");
                }

                // The window's pages are replaced by the first page of the path.
                var root = BuildPage(queue, given, created);
                oldPages.AddRange(window.Navigation.ModalStack.Prepend(window.Page).Where(p => p != null));
                leaving = GetVisiblePage(window);
                for (var i = window.Navigation.ModalStack.Count; i > 0; i--)
                {
                    await window.Navigation.PopModalAsync(false);
                }

                window.Page = root;
                from = TopOf(root);
            }
            else
            {
                leaving = currentPage.Parent is NavigationPage holder ? holder.CurrentPage : currentPage;
                from = currentPage;
            }

            // The rest of the path is pushed page by page (into the selected tab of a tabbed page).
            while (queue.Count > 0)
            {
                var next = BuildPage(queue, given, created);
                await DoPush(from, next, null, absolute ? false : null);
                from = TopOf(next);
            }

            if (leaving != null && leaving is not WindowPlaceholderPage)
            {
                CallNavigatedFrom(leaving, given.With(null, NavigationMode.New));
            }

            oldPages.ForEach(Destroy);

            foreach (var (page, pageParameters) in created)
            {
                ForEachTarget<INavigationAware>(page, aware => aware.OnNavigatingTo(pageParameters));
                ForEachTarget<INavigatedAware>(page, aware => aware.OnNavigatedTo(pageParameters));
            }

            foreach (var (page, _) in created)
            {
                if (page is TabbedPage tabbedPage)
                {
                    ActivateSelectedTab(tabbedPage);
                }
            }
        }

        private async Task ProcessGoBack(INavigationParameters parameters)
        {
            var given = (parameters as NavigationParameters ?? new NavigationParameters().With(parameters, NavigationMode.Back));
            var window = Page?.Window ?? windowManager.Current
                ?? throw new InvalidOperationException("There is no window to go back in.");
            var currentPage = Page ?? GetVisiblePage(window)
                ?? throw new InvalidOperationException("There is no page to go back from.");

            // The nearest navigation page (going out through tabs and navigation pages) that has a
            // page to go back to, else the modal page holding the current page.
            var navigationPage = currentPage.Parent as NavigationPage;
            for (Element element = currentPage.Parent; element is Page container; element = container.Parent)
            {
                if (container is NavigationPage candidate && candidate.Navigation.NavigationStack.Count > 1)
                {
                    navigationPage = candidate;
                    break;
                }
            }

            Page popped;
            if (navigationPage != null && navigationPage.Navigation.NavigationStack.Count > 1)
            {
                popped = navigationPage.CurrentPage;
                await navigationPage.PopAsync();
            }
            else if (window.Navigation.ModalStack.Count > 0 && window.Navigation.ModalStack.Any(m => Contains(m, currentPage)))
            {
                popped = await window.Navigation.PopModalAsync();
            }
            else
            {
                throw new InvalidOperationException($"There is no page to go back to from {currentPage.GetType().Name}.");
            }

            CallNavigatedFrom(popped, given.With(null, NavigationMode.Back));
            var shown = GetVisiblePage(window);
            if (shown != null)
            {
                CallNavigatedTo(shown, given.With(null, NavigationMode.Back));
            }

            Destroy(popped);
        }

        /// <summary>Builds the page for the next segment; "NavigationPage" takes the following segment as its root.</summary>
        private Page BuildPage(Queue<(string Name, NavigationParameters Query)> queue, NavigationParameters given, List<(Page, NavigationParameters)> created)
        {
            var (name, query) = queue.Dequeue();
            var parameters = given.With(query, NavigationMode.New);

            if (name == NavigationPageName)
            {
                if (queue.Count == 0)
                {
                    return new NavigationPage();
                }

                return new NavigationPage(BuildPage(queue, given, created));
            }

            var page = CreatePage(name, isTab: false);
            created.Add((page, parameters));

            if (page is TabbedPage tabbedPage)
            {
                BuildTabs(tabbedPage, parameters, created);
            }

            return page;
        }

        private void BuildTabs(TabbedPage tabbedPage, NavigationParameters parameters, List<(Page, NavigationParameters)> created)
        {
            foreach (var tab in parameters.GetValues(CreateTabKey))
            {
                var names = tab.Split('|', StringSplitOptions.RemoveEmptyEntries);
                var content = CreatePage(names[^1], isTab: true);
                created.Add((content, parameters));
                Page tabPage = content;
                for (var i = names.Length - 2; i >= 0; i--)
                {
                    tabPage = names[i] == NavigationPageName ? new NavigationPage(tabPage) : throw new InvalidOperationException($"'{names[i]}' cannot hold a tab page.");
                }

                tabbedPage.Children.Add(tabPage);
                SetActive(content, false);
            }

            var selected = parameters.GetValues(SelectedTabKey).LastOrDefault();
            if (selected != null)
            {
                var selectedName = selected.Split('|', StringSplitOptions.RemoveEmptyEntries)[^1];
                var match = tabbedPage.Children.FirstOrDefault(child => RootOf(child).GetType().Name == selectedName);
                if (match != null)
                {
                    tabbedPage.CurrentPage = match;
                }
            }
        }

        /// <summary>The selected tab becomes active; from then on the tab the user selects is active and the one left inactive.</summary>
        private static void ActivateSelectedTab(TabbedPage tabbedPage)
        {
            var current = tabbedPage.CurrentPage;
            SetTabActive(current, true);
            tabbedPage.CurrentPageChanged += (_, _) =>
            {
                SetTabActive(current, false);
                current = tabbedPage.CurrentPage;
                SetTabActive(current, true);
            };
        }

        private static void SetTabActive(Page tab, bool isActive)
        {
            if (tab == null)
            {
                return;
            }

            SetActive(RootOf(tab), isActive);
        }

        /// <summary>A tab's root page in the selected tab: it is active while it shows, not while a page is pushed over it.</summary>
        private static bool IsSelectedTab(Page page) =>
            page.Parent is NavigationPage navigationPage && navigationPage.Parent is TabbedPage tabbedPage && tabbedPage.CurrentPage == navigationPage;

        private static void SetActive(Page page, bool isActive)
        {
            ForEachTarget<IActiveAware>(page, aware => aware.IsActive = isActive);
        }

        /// <summary>
        /// A registered page in a scope of its own, bound to it, with its view model. A page that is
        /// not a tab is active while it appears; a tab is active while it is selected.
        /// </summary>
        private Page CreatePage(string name, bool isTab)
        {
            Type pageType;
            if (Registry.TryGet(name, out var registration))
            {
                pageType = registration.View;
            }
            else if (name == TabbedPageName)
            {
                pageType = typeof(TabbedPage);
            }
            else
            {
                throw new InvalidOperationException($"No page is registered for navigation under the name '{name}'.");
            }

            var scope = container.CreateScope();
            try
            {
                var scopedAccessor = scope.ServiceProvider.GetRequiredService<IPageAccessor>();
                var page = (Page)PrismContainer.Create(scope.ServiceProvider, pageType);
                scopedAccessor.Page = page;
                PageScopes.AddOrUpdate(page, scope);
                ViewModelLocator.Autowire(page, scope.ServiceProvider, Registry);
                page.Appearing += (_, _) =>
                {
                    ForEachTarget<IPageLifecycleAware>(page, aware => aware.OnAppearing());
                    if (!isTab || IsSelectedTab(page))
                    {
                        SetActive(page, true);
                    }
                };
                page.Disappearing += (_, _) =>
                {
                    ForEachTarget<IPageLifecycleAware>(page, aware => aware.OnDisappearing());
                    if (!isTab || IsSelectedTab(page))
                    {
                        SetActive(page, false);
                    }
                };
                return page;
            }
            catch
            {
                scope.Dispose();
                throw;
            }
        }

        private void Report(NavigationRequestType type, INavigationResult result)
        {
            if (container.Root.GetService(typeof(NavigationObserverHub)) is NavigationObserverHub hub)
            {
                hub.Report(new NavigationRequestContext(type, result));
            }
        }

        private static (string Name, NavigationParameters Query) ParseSegment(string segment)
        {
            var queryStart = segment.IndexOf('?');
            return queryStart < 0
                ? (segment, new NavigationParameters())
                : (segment.Substring(0, queryStart), new NavigationParameters(segment.Substring(queryStart + 1)));
        }

        private static void CallNavigatedFrom(Page page, INavigationParameters parameters)
        {
            foreach (var target in LifecycleTargets(page))
            {
                (target as INavigatedAware)?.OnNavigatedFrom(parameters);
            }
        }

        private static void CallNavigatedTo(Page page, INavigationParameters parameters)
        {
            foreach (var target in LifecycleTargets(page))
            {
                (target as INavigationAware)?.OnNavigatingTo(parameters);
                (target as INavigatedAware)?.OnNavigatedTo(parameters);
            }
        }

        private static void ForEachTarget<T>(Page page, Action<T> action)
        {
            foreach (var target in new object[] { page, page.BindingContext }.Distinct())
            {
                if (target is T aware)
                {
                    action(aware);
                }
            }
        }

        /// <summary>The page and its view model, then those of the page it shows (a navigation page's current page, a tabbed page's selected tab).</summary>
        private static IEnumerable<object> LifecycleTargets(Page page)
        {
            var seen = new HashSet<object>();
            for (var current = page; current != null; current = Inner(current))
            {
                if (seen.Add(current))
                {
                    yield return current;
                }

                if (current.BindingContext != null && seen.Add(current.BindingContext))
                {
                    yield return current.BindingContext;
                }
            }
        }

        private static Page Inner(Page page) => page switch
        {
            NavigationPage navigationPage => navigationPage.CurrentPage,
            TabbedPage tabbedPage => tabbedPage.CurrentPage,
            _ => null
        };

        /// <summary>The page a push from <paramref name="page"/> lands on top of: the innermost current page through navigation and tabbed pages.</summary>
        private static Page TopOf(Page page)
        {
            while (page != null && Inner(page) is Page inner)
            {
                page = inner;
            }

            return page;
        }

        private static Page RootOf(Page page) => page is NavigationPage navigationPage && navigationPage.RootPage != null ? navigationPage.RootPage : page;

        /// <summary>The innermost page the user sees in the window: the top modal page or the window's page, through navigation and tabbed pages.</summary>
        internal static Page GetVisiblePage(Window window)
        {
            if (window == null)
            {
                return null;
            }

            return TopOf(window.Navigation.ModalStack.LastOrDefault() ?? window.Page);
        }

        /// <summary>Every page in the tree under <paramref name="page"/> (navigation stacks, tabs).</summary>
        internal static IEnumerable<Page> PageTree(Page page)
        {
            if (page == null)
            {
                yield break;
            }

            yield return page;
            IEnumerable<Page> children = page switch
            {
                NavigationPage navigationPage => navigationPage.Navigation.NavigationStack,
                MultiPage<Page> multiPage => multiPage.Children,
                _ => Enumerable.Empty<Page>()
            };

            foreach (var child in children.ToList())
            {
                foreach (var descendant in PageTree(child))
                {
                    yield return descendant;
                }
            }
        }

        private static bool Contains(Page root, Page page) => PageTree(root).Contains(page);

        /// <summary>Ends the scopes of a page that left the window, and of the pages under it.</summary>
        private static void Destroy(Page page)
        {
            foreach (var removed in PageTree(page).ToList())
            {
                if (PageScopes.TryGetValue(removed, out var scope))
                {
                    PageScopes.Remove(removed);
                    scope.Dispose();
                }
            }
        }
    }

    /// <summary>The page the application's window starts with, until the window-creation callback navigates in it.</summary>
    internal sealed class WindowPlaceholderPage : ContentPage
    {
    }
}
