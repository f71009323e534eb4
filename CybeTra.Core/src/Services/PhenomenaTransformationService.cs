/*
 * Rewrites phenomena ids into a common form: NormaliseId maps a fixed set of known GUID ids to
 * readable names and returns any other id unchanged. Streams whose id is already a key of
 * PhenomenaMappings.MappingTypes keep it, and other streams have their id replaced in place.
 * Phenomena models instead get a new copy carrying the normalised id, with name, aliases and
 * description carried over.
 */
using System.Net.Http;
using Common.Phenomena.Interfaces;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.Interfaces;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Services
{
    public class PhenomenaTransformationService : IPhenomenaTransformationService
    {
        public IPhenomenaStream NormalisePhenomenaId(IPhenomenaStream phenomenaStream)
        {
            // Null streams pass through as null.
            if (phenomenaStream == null)
            {
                return null;
            }

            // Only the presence of the key matters; the looked-up value is not used.
            var mappingType = PhenomenaMappings.MappingTypes.TryGetValue(phenomenaStream.PhenomenaId, out var result);
            if (mappingType)
            {
                return phenomenaStream;
            }

            // Mutates the passed stream and returns that same instance, e.g. a stream holding the
            // Temperature Legacy GUID, if that GUID is not a mapping key, ends up with id
            // "Temperature".
            phenomenaStream.PhenomenaId = NormaliseId(phenomenaStream.PhenomenaId);

            return phenomenaStream;
        }


        public IPhenomena NormalisePhenomenaId(global::Common.Phenomena.Models.Phenomena phenomena)
        {
            // Builds a fresh object rather than editing the argument; only Id is transformed, and
            // the other three members are assigned as they are.
            return new global::Common.Phenomena.Models.Phenomena()
            {
                Id = NormaliseId(phenomena.Id),
                Name = phenomena.Name,
                Aliases = phenomena.Aliases,
                Description = phenomena.Description
            };
        }
        
    
        /// <summary>
        /// Two legacy ids with no known name map to themselves, matching the default branch, and
        /// two pairs of legacy and current ids share one name, so "Rain" and "Rain Probability"
        /// each come from two GUIDs.
        /// </summary>
        private string NormaliseId(string id)
        {
            switch (id)
            {
                case "72c9f478-c7d7-3997-b759-03fbf39a337a": // Relative Humidity Legacy mapped over
                    return "Relative Humidity";
                case "5942441e-290d-3b17-b9f5-976ac306a9ac": // Barometric Pressure Legacy mapped over
                    return "Barometric Pressure";
                case "05c9d0fd-e669-38cb-9e01-ca2bc9c0dcda": // Rain Legacy
                case "abf4dc15-6a36-3414-9d92-935c545c9dae": // Rain
                    return "Rain";
                case "6245c51e-435e-3873-8565-7fd87eb75289": // Rain Probability Legacy
                case "082317cd-b91d-34ee-a201-742df7853d6f": // Rain Probability
                    return "Rain Probability";
                case "ecaebe94-8ad8-321b-ac35-becc9c6961d3": // Temperature Legacy
                    return "Temperature";
                case "ce1707c8-7ca1-357c-89ff-1ddd792b5804": // EToHourlyLegacy
                    return "ETo Hourly";
                case "8364729a-307d-3da5-b9af-45c12eabc309": // ETc Legacy
                    return "ETc";
                case "35268e0f-cc7a-3650-8c9a-f38403ba806c": // Wind Direction Legacy
                    return "Wind Direction";
                case "8e403445-68ff-3148-b222-ea09ae42ade4": // Wind Speed Legacy
                    return "Wind Speed";
                case "447fbc5f-8efb-34c4-842c-5aa25bcd1678": // Soil Moisture Legacy
                    return "Soil Moisture";
                case "ec0dbff4-417e-396e-a486-348ebdd7f26c": // Soil Temperature Legacy
                    return "Soil Temperature";
                case "bd26abf9-fd85-380e-892d-a6d32bb58717": // Leaf Wetness Legacy
                    return "Leaf Wetness";
                case "18324bba-cf1a-306f-86c7-3e8125cd73bd": // Water Balance Legacy
                    return "Water Balance";
                case "a2616eb6-fedf-348f-beeb-329db55fb848": // Evapotranspiration Legacy - no name...
                    return "a2616eb6-fedf-348f-beeb-329db55fb848";
                case "b634309a-8ef4-3d50-adfe-f5e16b40148d": // Crop Canopy Cover Legacy - no name...
                    return "b634309a-8ef4-3d50-adfe-f5e16b40148d";
                // Unrecognised ids, including already normalised names such as "Temperature",
                // return unchanged, so calling NormaliseId twice gives the same result.
                default:
                    return id;
            }
        }

    }
}
