/*
 * Navigates to a page given by a Uri with Prism parameters, returns Prism's INavigationResult, and
 * pops back.
 */
using System;
using System.Threading.Tasks;
using Prism.Navigation;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IYieldNavigationService
    {
        Task<INavigationResult> NavigateToPage(Uri uri, INavigationParameters parameters);

        Task Pop();
    }
}
