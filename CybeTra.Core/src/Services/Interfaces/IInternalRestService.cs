/*
 * Returns an implementation of TInterface that sends its requests over the HttpClient it is given.
 */
using System.Net.Http;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IInternalRestService
    {
        TInterface For<TInterface>(HttpClient httpClient);
    }
}
