/*
 * Prism page navigation that also routes Mopups popup pages: pushes of PopupPage instances go to
 * the Mopups popup stack, while all other pages take Prism's normal push, after which any open
 * popups are closed. Pop removes only the top popup and does nothing when none is open.
 */
using Mopups.Pages;
using Prism.Common;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Mopups.Services;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Services
{
    public class YieldNavigationService : PageNavigationService, IYieldNavigationService
    {
        private Mopups.Interfaces.IPopupNavigation popupNavigation;
        
        public YieldNavigationService(IContainerProvider container, 
            IWindowManager windowManager, 
            IEventAggregator eventAggregator,
            IPageAccessor pageAccessor) : base(container, windowManager, eventAggregator, pageAccessor)
        {
            // Uses the shared Mopups singleton, so the popup stack is the app-wide one.
            popupNavigation = MopupService.Instance;
        }

        public Task<INavigationResult> NavigateToPage(Uri uri, INavigationParameters parameters)
        {
            return NavigateAsync(uri, parameters);
        }

        public async Task Pop()
        {
            if (popupNavigation.PopupStack.Any())
            {
                await popupNavigation.PopAsync();
            }
        }

        protected override async Task DoPush(Page currentPage, Page page, bool? useModalNavigation, bool? animated, bool insertBeforeLast = false,
            int navigationOffset = 0)
        {
            if (page is PopupPage popup)
            {
                // A null animated flag means no animation here.
                await popupNavigation.PushAsync(popup, animated ?? false);
            }
            else
            {
                await base.DoPush(currentPage, page, useModalNavigation, animated, insertBeforeLast, navigationOffset);
                // Popups are closed after the new page is pushed, without animation, so none is
                // left covering it.
                if (popupNavigation.PopupStack.Any())
                {
                    await popupNavigation.PopAllAsync(false);
                }
            }
        }
    }
}
