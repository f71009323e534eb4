using Prism.Common;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using CybeTra.Core.Services;

namespace CybeTra.Services
{
    /// <summary>
    /// The navigation service of a page scope: Prism's page navigation, with popup pages shown on
    /// the popup stack.
    /// </summary>
    public class ModelPageNavigationService : YieldNavigationService
    {
        public ModelPageNavigationService(IContainerProvider container,
            IWindowManager windowManager,
            IEventAggregator eventAggregator,
            IPageAccessor pageAccessor) : base(container, windowManager, eventAggregator, pageAccessor)
        {
        }
    }
}
