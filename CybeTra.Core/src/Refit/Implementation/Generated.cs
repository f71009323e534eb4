/*
 * Implements each CybeTra service interface as an HTTP client by passing every call to a Refit
 * IRequestBuilder. Each nested class keeps the HttpClient and request builder it was constructed
 * with. Every method packs its parameters into an object array in declaration order and asks the
 * builder for a delegate keyed by the method name and parameter-type list. It then calls that
 * delegate with the shared client and the array, and awaits the returned task cast to the method's
 * result type. Each interface member is written twice, as a public method and as an explicit
 * implementation with the same body.
 */
#pragma warning disable
#nullable enable annotations
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
namespace Refit.Implementation
{
    /// <summary>
    /// Static, internal holder for the service implementations. ExcludeFromCodeCoverage keeps it
    /// out of coverage figures, DebuggerNonUserCode makes the debugger step over it, and
    /// EditorBrowsable Never hides it from editor completion lists. The nested classes have no
    /// access modifier, so they are private and can only be named from inside Generated.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [CybeTra.CoreRefitInternalGenerated.Preserve]
    [Obfuscation(Exclude = true)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class Generated
    {
        /// <summary>
        /// The runtime calls this once when the module loads, because of ModuleInitializer. The
        /// body is empty; the DynamicDependency attribute tells the trimmer to keep every member of
        /// Generated, so the private nested classes are not removed even though nothing in this
        /// file names them.
        /// </summary>
        [ModuleInitializer]
        [DynamicDependency(DynamicallyAccessedMemberTypes.All, typeof(Generated))]
        public static void Initialize()
        {
        }

        /// <summary>
        /// Client for IGeneralInfoService with two operations. Both take the same path: pack
        /// arguments, look up a delegate, invoke it with Client and await the cast result.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [CybeTra.CoreRefitInternalGenerated.Preserve]
        [Obfuscation(Exclude = true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        class CybeTraCoreServicesInterfacesIGeneralInfoService : global::CybeTra.Core.Services.Interfaces.IGeneralInfoService
        {
            /// <summary>
            /// Assigned once in the constructor and read on every call. Each call asks it for a
            /// delegate again; this class keeps nothing between calls.
            /// </summary>
            private readonly IRequestBuilder requestBuilder;

            /// <summary>
            /// Stores both dependencies without checking them. If requestBuilder is null, the first
            /// call throws NullReferenceException rather than the constructor.
            /// </summary>
            public CybeTraCoreServicesInterfacesIGeneralInfoService(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <summary>
            /// Get-only, so one HttpClient instance is handed to every request this object makes,
            /// and its settings apply to all of them.
            /// </summary>
            public HttpClient Client { get; }

            /// <summary>
            /// The CancellationToken comes first here, while most other methods put it later. Its
            /// position is free, because the type list built below records which slot holds it.
            /// </summary>
            public async Task<global::CybeTra.Core.Models.API.ResponseData.GeneralInfo.AppVersionInfo> RetrieveAppVersionInfo(CancellationToken cancellationToken, String? version)
            {
                // Order matters: element i must be the value for parameter i of the interface
                // method, matching entry i of the type list on the next line. Swapping two
                // same-typed entries, such as two strings, would send wrong values silently.
                var ______arguments = new object[] { cancellationToken, version };
                // The lookup uses both the name and the exact parameter types. typeof(String)
                // stands for String? because nullable reference annotations are not separate
                // runtime types.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrieveAppVersionInfo", [typeof(CancellationToken), typeof(String)]);
                // The delegate returns object. The cast throws InvalidCastException if its task is
                // not exactly Task<AppVersionInfo>. ConfigureAwait(false) lets the continuation
                // run off the caller's synchronization context; the caller's own await still
                // resumes as it normally would.
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.GeneralInfo.AppVersionInfo>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// No parameters, so an empty argument array and an empty type list are passed. The
            /// lookup is then by name plus zero parameters.
            /// </summary>
            public async Task<global::CybeTra.Core.Models.API.ResponseData.GeneralInfo.AppMetaData> RetrieveAppMetaData()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrieveAppMetaData", []);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.GeneralInfo.AppMetaData>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Calls made through an IGeneralInfoService reference land in this explicit
            /// implementation, not in the public method above. The two bodies are identical, so a
            /// change to one must be copied to the other.
            /// </summary>
            async Task<global::CybeTra.Core.Models.API.ResponseData.GeneralInfo.AppVersionInfo> global::CybeTra.Core.Services.Interfaces.IGeneralInfoService.RetrieveAppVersionInfo(CancellationToken cancellationToken, String? version)
            {
                var ______arguments = new object[] { cancellationToken, version };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrieveAppVersionInfo", [typeof(CancellationToken), typeof(String)]);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.GeneralInfo.AppVersionInfo>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit twin of RetrieveAppMetaData. It is reached whenever the object is used
            /// through the interface, which is how the private class can be used from outside
            /// Generated.
            /// </summary>
            async Task<global::CybeTra.Core.Models.API.ResponseData.GeneralInfo.AppMetaData> global::CybeTra.Core.Services.Interfaces.IGeneralInfoService.RetrieveAppMetaData()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrieveAppMetaData", []);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.GeneralInfo.AppMetaData>)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Client for IOneEightyDaysService, with one operation that fetches readings for a point
        /// given by coordinates over a time window.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [CybeTra.CoreRefitInternalGenerated.Preserve]
        [Obfuscation(Exclude = true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        class CybeTraCoreServicesInterfacesIOneEightyDaysService : global::CybeTra.Core.Services.Interfaces.IOneEightyDaysService
        {
            /// <summary>
            /// Same role as in the other classes: read-only, set by the constructor, asked for a
            /// fresh delegate on every call.
            /// </summary>
            private readonly IRequestBuilder requestBuilder;

            /// <summary>
            /// Takes the client and builder as given, with no checks; a null builder surfaces only
            /// when a method is first called.
            /// </summary>
            public CybeTraCoreServicesInterfacesIOneEightyDaysService(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <summary>
            /// Shared by every call on this instance.
            /// </summary>
            public HttpClient Client { get; }

            /// <summary>
            /// Nine parameters, mixing value types, nullable string collections, a token and
            /// nullable strings. Nothing here checks timeStart against timeEnd or the coordinate
            /// ranges; values are passed on exactly as received.
            /// </summary>
            public async Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamGroupReadings> RetrieveOneEightyDaysReadings(double latitude, double longitude, global::System.Collections.Generic.IReadOnlyCollection<global::System.String>? phenomena, global::System.Collections.Generic.IReadOnlyCollection<global::System.String>? unitOfMeasure, long timeStart, long timeEnd, String? frequency, CancellationToken cancellationToken, String? format)
            {
                // The doubles, longs and CancellationToken are boxed into the object array. For
                // example, latitude 1.5 and timeStart 100 become boxed double 1.5 and boxed long
                // 100 at indexes 0 and 4.
                var ______arguments = new object[] { latitude, longitude, phenomena, unitOfMeasure, timeStart, timeEnd, frequency, cancellationToken, format };
                // The nine types match the nine array entries one for one. The two
                // IReadOnlyCollection<String> entries appear in the same order as phenomena and
                // unitOfMeasure, so the builder reads each value against the right declared
                // parameter.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrieveOneEightyDaysReadings", [typeof(double), typeof(double), typeof(global::System.Collections.Generic.IReadOnlyCollection<global::System.String>), typeof(global::System.Collections.Generic.IReadOnlyCollection<global::System.String>), typeof(long), typeof(long), typeof(String), typeof(CancellationToken), typeof(String)]);
                // The task must be exactly Task<PhenomenaStreamGroupReadings> or the cast throws.
                // Any failure from the delegate's task is rethrown at this await.
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamGroupReadings>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit implementation used through IOneEightyDaysService. It repeats the public
            /// method line for line, so the argument order and type list must stay identical in
            /// both.
            /// </summary>
            async Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamGroupReadings> global::CybeTra.Core.Services.Interfaces.IOneEightyDaysService.RetrieveOneEightyDaysReadings(double latitude, double longitude, global::System.Collections.Generic.IReadOnlyCollection<global::System.String>? phenomena, global::System.Collections.Generic.IReadOnlyCollection<global::System.String>? unitOfMeasure, long timeStart, long timeEnd, String? frequency, CancellationToken cancellationToken, String? format)
            {
                var ______arguments = new object[] { latitude, longitude, phenomena, unitOfMeasure, timeStart, timeEnd, frequency, cancellationToken, format };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrieveOneEightyDaysReadings", [typeof(double), typeof(double), typeof(global::System.Collections.Generic.IReadOnlyCollection<global::System.String>), typeof(global::System.Collections.Generic.IReadOnlyCollection<global::System.String>), typeof(long), typeof(long), typeof(String), typeof(CancellationToken), typeof(String)]);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamGroupReadings>)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Client for IPhenomenaStreamService with five interface members, two of them overloads of
        /// RetrievePhenomenaStream. The overloads are told apart only by the parameter-type list
        /// passed to the builder.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [CybeTra.CoreRefitInternalGenerated.Preserve]
        [Obfuscation(Exclude = true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        class CybeTraCoreServicesInterfacesIPhenomenaStreamService : global::CybeTra.Core.Services.Interfaces.IPhenomenaStreamService
        {
            /// <summary>
            /// Read-only dependency used by all ten methods below.
            /// </summary>
            private readonly IRequestBuilder requestBuilder;

            /// <summary>
            /// Stores the client and builder unchecked, as in the other classes.
            /// </summary>
            public CybeTraCoreServicesInterfacesIPhenomenaStreamService(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <summary>
            /// One HttpClient for every request from this instance.
            /// </summary>
            public HttpClient Client { get; }

            /// <summary>
            /// The one-argument overload. Its type list [String] selects the interface method with
            /// a single string parameter. Example: RetrievePhenomenaStream("a") builds the array
            /// {"a"} and looks up by the name plus one String.
            /// </summary>
            public async Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStream> RetrievePhenomenaStream(String? phenomenaStreamId)
            {
                var ______arguments = new object[] { phenomenaStreamId };
                // If this list were changed to include CancellationToken, the lookup would resolve
                // to the other overload while the array still held one element.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrievePhenomenaStream", [typeof(String)]);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStream>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// The two-argument overload. It differs from the one above only by the trailing
            /// CancellationToken, and the two-entry type list is what selects it.
            /// </summary>
            public async Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStream> RetrievePhenomenaStream(String? phenomenaStreamId, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { phenomenaStreamId, cancellationToken };
                // The type list must keep String before CancellationToken, in the same order as
                // the two array entries.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrievePhenomenaStream", [typeof(String), typeof(CancellationToken)]);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStream>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Fetches a group by id with a token. The same shape as the second
            /// RetrievePhenomenaStream overload, so only the method name keeps the two lookups
            /// apart.
            /// </summary>
            public async Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamGroup> RetrievePhenomenaStreamGroup(String? phenomenaStreamGroupId, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { phenomenaStreamGroupId, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrievePhenomenaStreamGroup", [typeof(String), typeof(CancellationToken)]);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamGroup>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Two string parameters and no token. Both are String in the type list, so swapping
            /// phenomenaStreamGroupId and heightUnit in the array would still type-check but send
            /// the wrong values.
            /// </summary>
            public async Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamsGrouped> RetrievePhenomenaStreamsGrouped(String? phenomenaStreamGroupId, String? heightUnit)
            {
                var ______arguments = new object[] { phenomenaStreamGroupId, heightUnit };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrievePhenomenaStreamsGrouped", [typeof(String), typeof(String)]);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamsGrouped>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// siteId is followed by two string collections. Null collections are allowed by the
            /// signature and are placed into the array as null; how a null is sent is decided by
            /// the delegate.
            /// </summary>
            public async Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamsLatestReadings> RetrieveLatestPhenomenaStreamReadings(String? siteId, global::System.Collections.Generic.IReadOnlyCollection<global::System.String>? phenomenaId, global::System.Collections.Generic.IReadOnlyCollection<global::System.String>? unitOfMeasure)
            {
                var ______arguments = new object[] { siteId, phenomenaId, unitOfMeasure };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrieveLatestPhenomenaStreamReadings", [typeof(String), typeof(global::System.Collections.Generic.IReadOnlyCollection<global::System.String>), typeof(global::System.Collections.Generic.IReadOnlyCollection<global::System.String>)]);
                // The cast expects Task<PhenomenaStreamsLatestReadings>; a mismatch throws before
                // anything is awaited.
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamsLatestReadings>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Ten parameters, the widest signature in this file. The token sits seventh, between
            /// frequency and plantingId, and sumUp is the only bool.
            /// </summary>
            public async Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamGroupReadings> RetrievePhenomenaStreamReadings(String? phenomenaStreamGroupId, global::System.Collections.Generic.IReadOnlyCollection<global::System.String>? phenomena, global::System.Collections.Generic.IReadOnlyCollection<global::System.String>? unitOfMeasure, long timeStart, long timeEnd, String? frequency, CancellationToken cancellationToken, String? plantingId, bool sumUp, String? depthUnit)
            {
                // Ten entries, in declaration order. For example, sumUp true and timeEnd 200 are
                // boxed as bool true at index 8 and long 200 at index 4.
                var ______arguments = new object[] { phenomenaStreamGroupId, phenomena, unitOfMeasure, timeStart, timeEnd, frequency, cancellationToken, plantingId, sumUp, depthUnit };
                // The ten types match the array slots one for one. Adding or reordering an
                // interface parameter requires the same change here, in the array above, and in
                // both explicit copies below.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrievePhenomenaStreamReadings", [typeof(String), typeof(global::System.Collections.Generic.IReadOnlyCollection<global::System.String>), typeof(global::System.Collections.Generic.IReadOnlyCollection<global::System.String>), typeof(long), typeof(long), typeof(String), typeof(CancellationToken), typeof(String), typeof(bool), typeof(String)]);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamGroupReadings>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit twin of the one-argument RetrievePhenomenaStream overload; its type list
            /// [String] must match the public version.
            /// </summary>
            async Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStream> global::CybeTra.Core.Services.Interfaces.IPhenomenaStreamService.RetrievePhenomenaStream(String? phenomenaStreamId)
            {
                var ______arguments = new object[] { phenomenaStreamId };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrievePhenomenaStream", [typeof(String)]);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStream>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit twin of the overload with a token. The interface dispatches here only for
            /// the two-parameter form.
            /// </summary>
            async Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStream> global::CybeTra.Core.Services.Interfaces.IPhenomenaStreamService.RetrievePhenomenaStream(String? phenomenaStreamId, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { phenomenaStreamId, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrievePhenomenaStream", [typeof(String), typeof(CancellationToken)]);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStream>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit twin of RetrievePhenomenaStreamGroup, with the same name and type list as
            /// the public method.
            /// </summary>
            async Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamGroup> global::CybeTra.Core.Services.Interfaces.IPhenomenaStreamService.RetrievePhenomenaStreamGroup(String? phenomenaStreamGroupId, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { phenomenaStreamGroupId, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrievePhenomenaStreamGroup", [typeof(String), typeof(CancellationToken)]);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamGroup>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit twin of RetrievePhenomenaStreamsGrouped; the argument order must match the
            /// public method exactly.
            /// </summary>
            async Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamsGrouped> global::CybeTra.Core.Services.Interfaces.IPhenomenaStreamService.RetrievePhenomenaStreamsGrouped(String? phenomenaStreamGroupId, String? heightUnit)
            {
                var ______arguments = new object[] { phenomenaStreamGroupId, heightUnit };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrievePhenomenaStreamsGrouped", [typeof(String), typeof(String)]);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamsGrouped>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit twin of RetrieveLatestPhenomenaStreamReadings; null collections pass
            /// through unchanged here too.
            /// </summary>
            async Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamsLatestReadings> global::CybeTra.Core.Services.Interfaces.IPhenomenaStreamService.RetrieveLatestPhenomenaStreamReadings(String? siteId, global::System.Collections.Generic.IReadOnlyCollection<global::System.String>? phenomenaId, global::System.Collections.Generic.IReadOnlyCollection<global::System.String>? unitOfMeasure)
            {
                var ______arguments = new object[] { siteId, phenomenaId, unitOfMeasure };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrieveLatestPhenomenaStreamReadings", [typeof(String), typeof(global::System.Collections.Generic.IReadOnlyCollection<global::System.String>), typeof(global::System.Collections.Generic.IReadOnlyCollection<global::System.String>)]);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamsLatestReadings>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit twin of RetrievePhenomenaStreamReadings. Interface callers reach this
            /// ten-parameter body, so it must be kept identical to the public one.
            /// </summary>
            async Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamGroupReadings> global::CybeTra.Core.Services.Interfaces.IPhenomenaStreamService.RetrievePhenomenaStreamReadings(String? phenomenaStreamGroupId, global::System.Collections.Generic.IReadOnlyCollection<global::System.String>? phenomena, global::System.Collections.Generic.IReadOnlyCollection<global::System.String>? unitOfMeasure, long timeStart, long timeEnd, String? frequency, CancellationToken cancellationToken, String? plantingId, bool sumUp, String? depthUnit)
            {
                // The same ten-slot order as the public method; the token is again at index 6.
                var ______arguments = new object[] { phenomenaStreamGroupId, phenomena, unitOfMeasure, timeStart, timeEnd, frequency, cancellationToken, plantingId, sumUp, depthUnit };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrievePhenomenaStreamReadings", [typeof(String), typeof(global::System.Collections.Generic.IReadOnlyCollection<global::System.String>), typeof(global::System.Collections.Generic.IReadOnlyCollection<global::System.String>), typeof(long), typeof(long), typeof(String), typeof(CancellationToken), typeof(String), typeof(bool), typeof(String)]);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.PhenomenaStream.PhenomenaStreamGroupReadings>)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Client for IPlantingService with a single operation that returns a list of growth
        /// stages.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [CybeTra.CoreRefitInternalGenerated.Preserve]
        [Obfuscation(Exclude = true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        class CybeTraCoreServicesInterfacesIPlantingService : global::CybeTra.Core.Services.Interfaces.IPlantingService
        {
            /// <summary>
            /// Same read-only builder dependency as in the other classes.
            /// </summary>
            private readonly IRequestBuilder requestBuilder;

            /// <summary>
            /// Stores the client and builder without validation.
            /// </summary>
            public CybeTraCoreServicesInterfacesIPlantingService(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            public HttpClient Client { get; }

            /// <summary>
            /// The result is a concrete List&lt;GrowthStage&gt;, not an interface, so the
            /// delegate's task must produce exactly that type.
            /// </summary>
            public async Task<global::System.Collections.Generic.List<global::CybeTra.Core.Models.API.ResponseData.Plantings.GrowthStage>> RetrievePlantingGrowthStages(String? plantingId)
            {
                var ______arguments = new object[] { plantingId };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrievePlantingGrowthStages", [typeof(String)]);
                // The cast is to Task<List<GrowthStage>>. A task producing any other collection
                // type, even one holding GrowthStage items, fails the cast with
                // InvalidCastException.
                return await ((Task<global::System.Collections.Generic.List<global::CybeTra.Core.Models.API.ResponseData.Plantings.GrowthStage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit twin reached through IPlantingService; its body matches the public method.
            /// </summary>
            async Task<global::System.Collections.Generic.List<global::CybeTra.Core.Models.API.ResponseData.Plantings.GrowthStage>> global::CybeTra.Core.Services.Interfaces.IPlantingService.RetrievePlantingGrowthStages(String? plantingId)
            {
                var ______arguments = new object[] { plantingId };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrievePlantingGrowthStages", [typeof(String)]);
                return await ((Task<global::System.Collections.Generic.List<global::CybeTra.Core.Models.API.ResponseData.Plantings.GrowthStage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Client for ISiteService with one parameterless operation returning organisations.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [CybeTra.CoreRefitInternalGenerated.Preserve]
        [Obfuscation(Exclude = true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        class CybeTraCoreServicesInterfacesISiteService : global::CybeTra.Core.Services.Interfaces.ISiteService
        {
            /// <summary>
            /// Read-only dependency used by both methods below.
            /// </summary>
            private readonly IRequestBuilder requestBuilder;

            /// <summary>
            /// Stores both dependencies unchecked.
            /// </summary>
            public CybeTraCoreServicesInterfacesISiteService(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            public HttpClient Client { get; }

            /// <summary>
            /// No arguments, so the lookup is the name with an empty type list. Note that the
            /// element type is Organisation, and the cast below must use that same type.
            /// </summary>
            public async Task<global::System.Collections.Generic.List<global::CybeTra.Core.Models.API.ResponseData.Organisation.Organisation>> RetrieveSites()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrieveSites", []);
                // The task must be exactly Task<List<Organisation>> for the cast to succeed.
                return await ((Task<global::System.Collections.Generic.List<global::CybeTra.Core.Models.API.ResponseData.Organisation.Organisation>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit twin used through ISiteService, identical to the public method.
            /// </summary>
            async Task<global::System.Collections.Generic.List<global::CybeTra.Core.Models.API.ResponseData.Organisation.Organisation>> global::CybeTra.Core.Services.Interfaces.ISiteService.RetrieveSites()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrieveSites", []);
                return await ((Task<global::System.Collections.Generic.List<global::CybeTra.Core.Models.API.ResponseData.Organisation.Organisation>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Client for IStandardOperatingProceduresService with three reads and one update, all
        /// keyed by psgId. The update is the only method here that sends a model object and returns
        /// no value.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [CybeTra.CoreRefitInternalGenerated.Preserve]
        [Obfuscation(Exclude = true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        class CybeTraCoreServicesInterfacesIStandardOperatingProceduresService : global::CybeTra.Core.Services.Interfaces.IStandardOperatingProceduresService
        {
            /// <summary>
            /// Shared by all eight methods below.
            /// </summary>
            private readonly IRequestBuilder requestBuilder;

            /// <summary>
            /// Stores both dependencies unchecked.
            /// </summary>
            public CybeTraCoreServicesInterfacesIStandardOperatingProceduresService(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            public HttpClient Client { get; }

            /// <summary>
            /// psgId and frequency are declared non-nullable while the other strings are nullable.
            /// This is an annotation only: nothing here rejects a null. There is no
            /// CancellationToken, so these calls cannot be cancelled by the caller.
            /// </summary>
            public async Task<global::CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures.StandardOperatingProceduresReadingsResponse> RetrieveStandardOperatingProceduresReadings(String psgId, global::System.Collections.Generic.IReadOnlyCollection<global::System.String>? phenomena, long timeStart, long timeEnd, String frequency, String? sop, String? getActuals, String? getPredictions)
            {
                // Eight entries; timeStart and timeEnd are boxed longs at indexes 2 and 3, and the
                // three trailing nullable strings follow in declaration order.
                var ______arguments = new object[] { psgId, phenomena, timeStart, timeEnd, frequency, sop, getActuals, getPredictions };
                // The type list has five String entries. Their order must follow the parameter
                // order, because the types alone cannot tell them apart.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrieveStandardOperatingProceduresReadings", [typeof(String), typeof(global::System.Collections.Generic.IReadOnlyCollection<global::System.String>), typeof(long), typeof(long), typeof(String), typeof(String), typeof(String), typeof(String)]);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures.StandardOperatingProceduresReadingsResponse>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Takes only psgId. It has the same shape as
            /// RetrieveStandardOperatingProceduresConfigurations below, so the method name alone
            /// picks the right lookup.
            /// </summary>
            public async Task<global::CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures.StandardOperatingProceduresRulesInfoResponse> RetrieveStandardOperatingProceduresRules(String psgId)
            {
                var ______arguments = new object[] { psgId };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrieveStandardOperatingProceduresRules", [typeof(String)]);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures.StandardOperatingProceduresRulesInfoResponse>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Returns the configuration type that the update method below accepts as its body
            /// argument.
            /// </summary>
            public async Task<global::CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures.StandardOperatingProceduresConfigResponse> RetrieveStandardOperatingProceduresConfigurations(String psgId)
            {
                var ______arguments = new object[] { psgId };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrieveStandardOperatingProceduresConfigurations", [typeof(String)]);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures.StandardOperatingProceduresConfigResponse>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Returns a plain Task, so the caller gets completion or an exception but no value.
            /// </summary>
            public async Task UpdateStandardOperatingProceduresConfigurations(String psgId, global::CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures.StandardOperatingProceduresConfigResponse sopConfig)
            {
                // sopConfig is placed in the array as a reference, after psgId; the type list
                // below must keep the same order.
                var ______arguments = new object[] { psgId, sopConfig };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateStandardOperatingProceduresConfigurations", [typeof(String), typeof(global::CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures.StandardOperatingProceduresConfigResponse)]);
                // Casts to the non-generic Task. The await still rethrows any failure from the
                // delegate's task.
                await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit twin of the readings call; the eight-slot order and type list must match
            /// the public method.
            /// </summary>
            async Task<global::CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures.StandardOperatingProceduresReadingsResponse> global::CybeTra.Core.Services.Interfaces.IStandardOperatingProceduresService.RetrieveStandardOperatingProceduresReadings(String psgId, global::System.Collections.Generic.IReadOnlyCollection<global::System.String>? phenomena, long timeStart, long timeEnd, String frequency, String? sop, String? getActuals, String? getPredictions)
            {
                var ______arguments = new object[] { psgId, phenomena, timeStart, timeEnd, frequency, sop, getActuals, getPredictions };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrieveStandardOperatingProceduresReadings", [typeof(String), typeof(global::System.Collections.Generic.IReadOnlyCollection<global::System.String>), typeof(long), typeof(long), typeof(String), typeof(String), typeof(String), typeof(String)]);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures.StandardOperatingProceduresReadingsResponse>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit twin of the rules call.
            /// </summary>
            async Task<global::CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures.StandardOperatingProceduresRulesInfoResponse> global::CybeTra.Core.Services.Interfaces.IStandardOperatingProceduresService.RetrieveStandardOperatingProceduresRules(String psgId)
            {
                var ______arguments = new object[] { psgId };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrieveStandardOperatingProceduresRules", [typeof(String)]);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures.StandardOperatingProceduresRulesInfoResponse>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit twin of the configurations read.
            /// </summary>
            async Task<global::CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures.StandardOperatingProceduresConfigResponse> global::CybeTra.Core.Services.Interfaces.IStandardOperatingProceduresService.RetrieveStandardOperatingProceduresConfigurations(String psgId)
            {
                var ______arguments = new object[] { psgId };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrieveStandardOperatingProceduresConfigurations", [typeof(String)]);
                return await ((Task<global::CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures.StandardOperatingProceduresConfigResponse>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit twin of the update. Interface callers reach this body, so it must stay in
            /// step with the public version.
            /// </summary>
            async Task global::CybeTra.Core.Services.Interfaces.IStandardOperatingProceduresService.UpdateStandardOperatingProceduresConfigurations(String psgId, global::CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures.StandardOperatingProceduresConfigResponse sopConfig)
            {
                var ______arguments = new object[] { psgId, sopConfig };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateStandardOperatingProceduresConfigurations", [typeof(String), typeof(global::CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures.StandardOperatingProceduresConfigResponse)]);
                await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Client for IUserEventService with one operation that sends a NotifyUserEventData and
        /// returns no value.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [CybeTra.CoreRefitInternalGenerated.Preserve]
        [Obfuscation(Exclude = true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        class CybeTraCoreServicesInterfacesIUserEventService : global::CybeTra.Core.Services.Interfaces.IUserEventService
        {
            /// <summary>
            /// Read-only dependency set by the constructor.
            /// </summary>
            private readonly IRequestBuilder requestBuilder;

            /// <summary>
            /// Stores both dependencies unchecked.
            /// </summary>
            public CybeTraCoreServicesInterfacesIUserEventService(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            public HttpClient Client { get; }

            /// <summary>
            /// One argument: the event data object placed into the array as a reference.
            /// </summary>
            public async Task NotifyUserEvent(global::CybeTra.Core.Models.API.RequestData.NotifyUserEventData notifyUserEventData)
            {
                var ______arguments = new object[] { notifyUserEventData };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("NotifyUserEvent", [typeof(global::CybeTra.Core.Models.API.RequestData.NotifyUserEventData)]);
                // The cast to non-generic Task means only completion or failure is observed; no
                // response value is returned to the caller.
                await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit twin used through IUserEventService, with the same single-entry array and
            /// type list.
            /// </summary>
            async Task global::CybeTra.Core.Services.Interfaces.IUserEventService.NotifyUserEvent(global::CybeTra.Core.Models.API.RequestData.NotifyUserEventData notifyUserEventData)
            {
                var ______arguments = new object[] { notifyUserEventData };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("NotifyUserEvent", [typeof(global::CybeTra.Core.Models.API.RequestData.NotifyUserEventData)]);
                await ((Task)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Client for IWeatherForecastService with one operation that takes coordinates, an
        /// optional units string and a token.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [CybeTra.CoreRefitInternalGenerated.Preserve]
        [Obfuscation(Exclude = true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        class CybeTraCoreServicesInterfacesIWeatherForecastService : global::CybeTra.Core.Services.Interfaces.IWeatherForecastService
        {
            /// <summary>
            /// Read-only dependency used by both methods below.
            /// </summary>
            private readonly IRequestBuilder requestBuilder;

            /// <summary>
            /// Stores both dependencies unchecked.
            /// </summary>
            public CybeTraCoreServicesInterfacesIWeatherForecastService(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            public HttpClient Client { get; }

            /// <summary>
            /// lat and lon are not range-checked here; whatever doubles arrive are passed on
            /// unchanged.
            /// </summary>
            public async Task<global::CybeTra.Core.Models.WeatherForecast.WeatherForecastsResult> RetrieveWeatherForecast(double lat, double lon, String? units, CancellationToken cancellationToken)
            {
                // Example: RetrieveWeatherForecast(1.5, 2.5, "x", token) builds {boxed 1.5, boxed
                // 2.5, "x", boxed token}. The four types below must follow the same order.
                var ______arguments = new object[] { lat, lon, units, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrieveWeatherForecast", [typeof(double), typeof(double), typeof(String), typeof(CancellationToken)]);
                // The result type lives under Models.WeatherForecast, not under Models.API like
                // the other results. The cast must still name it exactly, or it throws.
                return await ((Task<global::CybeTra.Core.Models.WeatherForecast.WeatherForecastsResult>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit twin reached through IWeatherForecastService. It is the last copy of the
            /// pattern: same name, same type list, same argument order as the public method.
            /// </summary>
            async Task<global::CybeTra.Core.Models.WeatherForecast.WeatherForecastsResult> global::CybeTra.Core.Services.Interfaces.IWeatherForecastService.RetrieveWeatherForecast(double lat, double lon, String? units, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { lat, lon, units, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RetrieveWeatherForecast", [typeof(double), typeof(double), typeof(String), typeof(CancellationToken)]);
                // Like every method here, the awaited result is returned unchanged, with no
                // mapping or error handling added.
                return await ((Task<global::CybeTra.Core.Models.WeatherForecast.WeatherForecastsResult>)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        }
    }
}
#pragma warning restore
#nullable restore
