/*
 * Plain container for an error's code, description and URL strings.
 */
namespace CybeTra.Core.Models.API.ResponseData
{
    public class ApiErrorResponse
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
    }
}
