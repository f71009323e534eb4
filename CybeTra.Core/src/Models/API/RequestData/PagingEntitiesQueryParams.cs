/*
 * Paging query values: the constructor sets Limit and Offset, while the optional date bounds stay
 * null unless assigned.
 */
namespace CybeTra.Core.Models.API.RequestData
{
    public class PagingEntitiesQueryParams
    {
        public PagingEntitiesQueryParams(int limit, int offset)
        {
            Limit = limit;
            Offset = offset;
        }

        public long? DateFrom { get; set; }

        public long? DateTo { get; set; }

        public int Limit { get; set; }

        public int Offset { get; set; }
    }
}
