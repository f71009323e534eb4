/*
 * Refit POST that takes NotifyUserEventData as its one argument; the Task returns no response
 * data.
 */
using System.Threading.Tasks;
using Refit;
using CybeTra.Core.Models.API.RequestData;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IUserEventService
    {
        [Post("/api/v1/UserEvent/NotifyUserEvent")]
        Task NotifyUserEvent(NotifyUserEventData notifyUserEventData);
    }
}
