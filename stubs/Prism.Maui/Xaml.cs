// Stand-in for Prism (Prism.Maui): the view model locator and the XAML namespace, written from the project's callers.
using Microsoft.Maui.Controls;
using Prism.Ioc;
using Prism.Navigation;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Navigation.Xaml")]
[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Behaviors")]

namespace Prism.Navigation.Xaml
{
    /// <summary>
    /// Sets a navigated page's binding context to its view model, built in the page's scope: the
    /// view model registered with the page, else the class named after the page
    /// ("XPage" → "XViewModel" or "XPageViewModel"). A page with neither keeps its binding context.
    /// </summary>
    internal static class ViewModelLocator
    {
        internal static void Autowire(Page page, IServiceProvider scopeProvider, NavigationRegistry registry)
        {
            var viewModelType = registry.GetViewModelType(page.GetType()) ?? FindByName(page.GetType());
            if (viewModelType != null)
            {
                page.BindingContext = PrismContainer.Create(scopeProvider, viewModelType);
            }
        }

        private static Type FindByName(Type pageType)
        {
            var name = pageType.Name;
            var candidates = new[]
            {
                (name.EndsWith("Page", StringComparison.Ordinal) ? name[..^4] : name) + "ViewModel",
                name + "ViewModel"
            };

            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(assembly => !assembly.IsDynamic)
                .SelectMany(SafeTypes)
                .FirstOrDefault(type => type.IsClass && !type.IsAbstract && candidates.Contains(type.Name));
        }

        private static IEnumerable<Type> SafeTypes(System.Reflection.Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException exception)
            {
                return exception.Types.Where(type => type != null);
            }
        }
    }
}
