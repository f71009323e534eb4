/*
 * Shape shared by responses that carry a Success flag and a Message.
 */
namespace CybeTra.Core.Models.API.ResponseData.Interfaces
{
    public interface IBaseFarmApiResponse
    {
        string Message { get; set; }
        bool Success { get; set; }
    }
}
