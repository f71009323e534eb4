/*
 * Disease record with value equality over all four of its fields.
 */
namespace CybeTra.Core.Models.API.ResponseData.GeneralInfo
{
    public class Disease
    {
        public string Code { get; set; }

        public int? CropTypeId { get; set; }

        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Two diseases are equal when code, crop type id, id and name all match, with null
        /// matching null. The tuple hash below uses the same fields, so sets and Distinct treat
        /// such copies as one.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Disease disease &&
                Code == disease.Code &&
                CropTypeId == disease.CropTypeId &&
                Id == disease.Id &&
                Name == disease.Name;
        }

        public override int GetHashCode()
        {
            return (Code, CropTypeId, Id, Name).GetHashCode();
        }
    }
}
