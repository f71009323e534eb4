// Local replacement of the farm-data REST API (plain stand-in, also of the Auth0 sign-in service): the data file's model, the hourly series it describes, units, aggregation and SOP evaluation.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace FarmApi;

/// <summary>
/// The data file as bound by System.Text.Json; Farm builds its runtime indexes from it. Collection
/// properties start empty, so a key the file leaves out gives an empty list or map rather than
/// null.
/// </summary>
public class FarmData
{
    public string Base { get; set; }
    public OrganisationDef Organisation { get; set; } = new();
    public string DefaultUser { get; set; } = "grower@example.com";
    public bool RequireAuth { get; set; }
    public VersionDef Versions { get; set; } = new();
    public JsonObject AppMetadata { get; set; }
    public List<PhenomenonDef> Phenomena { get; set; } = new();
    public Dictionary<string, List<StreamDef>> StreamSets { get; set; } = new();
    public List<SiteDef> Sites { get; set; } = new();
    public List<SopDef> Sops { get; set; } = new();
    public List<SopConfigDef> SopConfig { get; set; } = new();
    public OutlookDef Outlook { get; set; } = new();

    /// <summary>
    /// Case-insensitive names let camelCase keys bind to these properties, while the
    /// JsonPropertyName attributes cover snake_case keys such as place_id. Comments and trailing
    /// commas are accepted here as in the parse inside ReadMerged.
    /// </summary>
    static readonly JsonSerializerOptions Options = new() { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

    /// <summary>Reads a data file; a file with "base" takes the named file and replaces its top-level keys.</summary>
    public static FarmData Load(string path)
    {
        // The path is made absolute so that each "base" is resolved against the folder of the file
        // that names it.
        var node = ReadMerged(Path.GetFullPath(path));
        return node.Deserialize<FarmData>(Options);
    }

    /// <summary>
    /// Follows "base" links depth first: the named file is read (and merged) first, then each
    /// top-level key of this file replaces the whole value of that key. No deeper merge happens: if
    /// the base has "sites":[A,B] and the child has "sites":[C], the result holds only C, while
    /// keys the child omits keep the base's values.
    /// </summary>
    static JsonObject ReadMerged(string path)
    {
        var node = JsonNode.Parse(File.ReadAllText(path), documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).AsObject();
        // A "base" is followed only when it is a non-empty string.
        if (node["base"]?.GetValue<string>() is { Length: > 0 } basePath)
        {
            // A relative base path is taken from the current file's directory, so a chain of bases
            // can sit in different folders.
            var merged = ReadMerged(Path.Combine(Path.GetDirectoryName(path)!, basePath));
            foreach (var (key, value) in node.ToList())
            {
                // The child's own "base" is not copied, since it has already been followed.
                if (key == "base") continue;
                // DeepClone is needed because a JsonNode can have only one parent, and this value
                // still belongs to node. A key set to JSON null here sets null in the result
                // rather than removing the base's value.
                merged[key] = value?.DeepClone();
            }
            return merged;
        }
        return node;
    }
}

public class OrganisationDef
{
    [JsonPropertyName("org_id")] public string OrgId { get; set; }
    public string Name { get; set; }
}

public class VersionDef
{
    public string Message { get; set; } = "";
    public string AndroidVersion { get; set; }
    public string IosVersion { get; set; }
}

public class PhenomenonDef
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public List<string> Aliases { get; set; }
    public List<string> ValidUnitsOfMeasure { get; set; }
    public string MeasurementType { get; set; }
}

public class SiteDef
{
    [JsonPropertyName("place_id")] public string PlaceId { get; set; }
    [JsonPropertyName("site_name")] public string SiteName { get; set; }
    public int StatusId { get; set; } = 3;
    /// <summary>
    /// Locations without their own Timezone take this one in Farm's constructor; an empty or
    /// unknown id ends up as UTC.
    /// </summary>
    public string Timezone { get; set; }
    public string TimeZoneId { get; set; }
    public string MicrosoftTimeZone { get; set; }
    public double? GriddedWeatherLatitude { get; set; }
    public double? GriddedWeatherLongitude { get; set; }
    public List<LatLng> Boundaries { get; set; } = new();
    public List<LocationDef> Locations { get; set; } = new();
}

public class LatLng
{
    public double Lat { get; set; }
    public double Lng { get; set; }
}

public class LocationDef
{
    [JsonPropertyName("place_id")] public string PlaceId { get; set; }
    [JsonPropertyName("site_name")] public string SiteName { get; set; }
    public string Timezone { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public List<PlantingDef> Plantings { get; set; } = new();
    public List<PsgDef> Psgs { get; set; } = new();
}

public class PlantingDef
{
    [JsonPropertyName("planting_id")] public string Id { get; set; }
    public string Name { get; set; }
    public List<GrowthStageDef> GrowthStages { get; set; } = new();
}

/// <summary>Start and end in days relative to the location's today (local midnight).</summary>
public class GrowthStageDef
{
    public string Name { get; set; }
    public double StartDay { get; set; }
    public double EndDay { get; set; }
}

public class PsgDef
{
    [JsonPropertyName("psg_id")] public string Id { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// Tags are searched by NearestPsg, where "APP:WEATHER:PRIMARY" wins ties in distance.
    /// </summary>
    public List<string> Tags { get; set; } = new();
    public bool IsWeatherStation { get; set; } = true;
    public string CompanyId { get; set; }
    /// <summary>
    /// Key into FarmData.StreamSets. A null or unknown key gives the group only its own Streams.
    /// </summary>
    public string StreamSet { get; set; }
    /// <summary>
    /// Mixed into every stream's noise seed in Compute, so groups sharing one stream set get
    /// different series, and the same seed repeats the same series on every run.
    /// </summary>
    public int Seed { get; set; }
    /// <summary>Added to the base value of the streams of a phenomenon id.</summary>
    public Dictionary<string, double> Shift { get; set; } = new();
    public List<StreamDef> Streams { get; set; } = new();
}

public class DepthDef
{
    /// <summary>
    /// The depth value separates streams of one phenomenon in a group and is added both to the
    /// noise seed and to generated stream ids.
    /// </summary>
    public double Value { get; set; }
    public string Units { get; set; } = "cm";
}

/// <summary>
/// One stream and its hourly series. The series is a rule over the hour (kind, base, amplitudes,
/// noise with the group's seed) or explicit values from StartOffset hours relative to the current hour.
/// Hours from -PastHours to FutureHours around the current hour hold data.
/// </summary>
public class StreamDef
{
    public string Id { get; set; }
    public string PhenomenaId { get; set; }
    public string Name { get; set; }
    public string Units { get; set; }
    public double? Height { get; set; }
    public string HeightUnit { get; set; } = "cm";
    public DepthDef Depth { get; set; }
    /// <summary>
    /// Selects the formula in Compute; any value not listed there, including the default, uses the
    /// diurnal formula.
    /// </summary>
    public string Kind { get; set; } = "diurnal";
    public double Base { get; set; }
    public double Amplitude { get; set; }
    /// <summary>
    /// For diurnal streams the daily maximum falls at this local hour. The "direction" kind uses a
    /// sine, so its maximum falls six hours later.
    /// </summary>
    public double PeakHour { get; set; } = 15;
    public double AnnualAmplitude { get; set; }
    public double AnnualPeakDay { get; set; } = 15;
    /// <summary>
    /// Noise scales a fresh draw each UTC hour; DayNoise scales a draw per local day that SmoothDay
    /// blends across midnight.
    /// </summary>
    public double Noise { get; set; }
    public double DayNoise { get; set; }
    /// <summary>
    /// Value clamps computed values to [Min, Max]. The defaults leave them unclamped. For "rain",
    /// Max is also the largest hourly amount.
    /// </summary>
    public double Min { get; set; } = double.MinValue;
    public double Max { get; set; } = double.MaxValue;
    /// <summary>
    /// Value rounds to this many places; aggregates and SOP metrics add their own rounding on top.
    /// </summary>
    public int Decimals { get; set; } = 1;
    /// <summary>
    /// Chance is the probability that a local day has rain; HourChance is the probability that each
    /// hour of such a day rains.
    /// </summary>
    public double Chance { get; set; }
    public double HourChance { get; set; }
    public double Factor { get; set; } = 1;
    /// <summary>
    /// When set, Value returns these entries as they are: the rule fields, Min/Max, Decimals and
    /// the Past/Future window are not used.
    /// </summary>
    public double[] Values { get; set; }
    /// <summary>
    /// Values[0] belongs to the hour NowHour + StartOffset. With StartOffset -3 and five values,
    /// the series covers the last three hours, the current hour and the next one.
    /// </summary>
    public int StartOffset { get; set; }
    /// <summary>
    /// The defaults keep 200 days of past and 16 days of future hours.
    /// </summary>
    public int PastHours { get; set; } = 24 * 200;
    public int FutureHours { get; set; } = 24 * 16;
}

public class SopDef
{
    public string Name { get; set; }
    public string Phenomena { get; set; }
    /// <summary>
    /// An empty list or a "*" entry makes SopsFor apply the SOP to every group.
    /// </summary>
    public List<string> Psgs { get; set; } = new();
    /// <summary>"all": sopEval is true when every phenomena rule holds; "count": sopEval is the number of rules that hold.</summary>
    public string Evaluation { get; set; } = "all";
    /// <summary>Optional phenomenon id whose value is the sopScore; otherwise the score comes from the rules.</summary>
    public string Score { get; set; }
    /// <summary>
    /// EvaluateSop reads its "rules" array.
    /// </summary>
    public JsonObject Config { get; set; }
}

public class SopConfigDef
{
    public string Name { get; set; }
    public string Type { get; set; }
    public string Module { get; set; }
    public List<SopConfigParameterDef> Parameters { get; set; } = new();
}

public class SopConfigParameterDef
{
    public string Name { get; set; }
    public string Editable { get; set; } = "true";
    public string Type { get; set; } = "date";
    /// <summary>Default value for every location: a date this many days from today.</summary>
    public int DefaultOffsetDays { get; set; }
}

/// <summary>The 180-day outlook: daily values from the nearest location's streams over the horizon.</summary>
public class OutlookDef
{
    public int HorizonDays { get; set; } = 220;
    public string Type { get; set; } = "spf";
}

/// <summary>A computed reading (stored units): an hour, a day or a sum over a range.</summary>
public record Reading(long Start, long End, double? Avg, double? Min, long? MinT, double? Max, long? MaxT, double? Sum, double? Dir, string Type);

/// <summary>
/// A group joined with its location, site and resolved time zone; Farm's constructor builds one per
/// PsgDef.
/// </summary>
public class PsgRt
{
    public PsgDef Def;
    public LocationDef Location;
    public SiteDef Site;
    public TimeZoneInfo Tz;
    public List<StreamRt> Streams = new();
    /// <summary>
    /// Returns the first stream in list order whose phenomenon matches, ignoring case. Own streams
    /// are added first, so they win; null when there is none.
    /// </summary>
    public StreamRt Stream(string phenomenaId) => Streams.FirstOrDefault(s => string.Equals(s.Def.PhenomenaId, phenomenaId, StringComparison.OrdinalIgnoreCase));
}

public class StreamRt
{
    public string Id;
    public StreamDef Def;
    public PsgRt Psg;
    /// <summary>
    /// Shift taken from the group's Shift map by phenomenon id (0 when absent).
    /// </summary>
    public double Shift;
}

/// <summary>The loaded data with its indexes and the computations over it.</summary>
public class Farm
{
    /// <summary>
    /// Phenomenon ids that Compute and Aggregate use to find related streams. Aggregate compares
    /// them with ==, so case matters there, while PsgRt.Stream ignores case.
    /// </summary>
    public const string AirTemperature = "ecaebe94-8ad8-321b-ac35-becc9c6961d3";
    public const string RelativeHumidity = "72c9f478-c7d7-3997-b759-03fbf39a337a";
    public const string Rain = "abf4dc15-6a36-3414-9d92-935c545c9dae";
    public const string WindSpeed = "8e403445-68ff-3148-b222-ea09ae42ade4";
    public const string WindGust = "9a8a15d0-2740-3e21-98ec-9857cf94264e";
    public const string WindDirection = "35268e0f-cc7a-3650-8c9a-f38403ba806c";
    public const string Pressure = "5942441e-290d-3b17-b9f5-976ac306a9ac";
    public const string Eto = "ce1707c8-7ca1-357c-89ff-1ddd792b5804";
    public const string Etc = "8364729a-307d-3da5-b9af-45c12eabc309";
    public const string RainProbability = "6245c51e-435e-3873-8565-7fd87eb75289";

    public FarmData Data { get; }
    /// <summary>
    /// All three indexes ignore case in their keys.
    /// </summary>
    public Dictionary<string, PsgRt> Psgs { get; } = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, StreamRt> Streams { get; } = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, PhenomenonDef> Phenomena { get; } = new(StringComparer.OrdinalIgnoreCase);

    public Farm(FarmData data)
    {
        Data = data;
        foreach (var p in data.Phenomena) Phenomena[p.Id] = p;
        foreach (var site in data.Sites)
        foreach (var location in site.Locations)
        {
            // Writes the site's zone into the LocationDef itself, so anything that reads
            // Location.Timezone later also sees the inherited zone.
            location.Timezone ??= site.Timezone;
            foreach (var psg in location.Psgs)
            {
                var rt = new PsgRt { Def = psg, Location = location, Site = site, Tz = FindTz(location.Timezone) };
                var set = psg.StreamSet != null && data.StreamSets.TryGetValue(psg.StreamSet, out var found) ? found : new List<StreamDef>();
                // Own streams come first and carry own = true; only those can keep their Id
                // verbatim.
                foreach (var (def, own) in psg.Streams.Select(d => (d, true)).Concat(set.Select(d => (d, false))))
                {
                    // the group's own streams win over the set's stream of the same phenomenon and depth
                    if (rt.Streams.Any(o => o.Def.PhenomenaId == def.PhenomenaId && o.Def.Depth?.Value == def.Depth?.Value)) continue;
                    // Set streams always get the group prefix, so a set shared by several groups
                    // still yields distinct ids. Example: group "g1", no Id, phenomenon
                    // "abcdef12-…", depth 30 gives "g1-abcdef12-30". Without an Id, the phenomenon
                    // id needs at least 8 characters.
                    var id = own && def.Id != null ? def.Id : $"{psg.Id}-{def.Id ?? def.PhenomenaId[..8]}{(def.Depth != null ? "-" + def.Depth.Value : "")}";
                    var s = new StreamRt { Def = def, Psg = rt, Id = id, Shift = psg.Shift.GetValueOrDefault(def.PhenomenaId) };
                    rt.Streams.Add(s);
                    // A later stream with an existing id replaces the earlier one in this
                    // farm-wide index, though both stay in their groups.
                    Streams[s.Id] = s;
                }
                // A repeated group id likewise replaces the earlier group here.
                Psgs[psg.Id] = rt;
            }
        }
    }

    static TimeZoneInfo FindTz(string id)
    {
        // An empty id gives UTC, and an id the system cannot find throws, which also falls back to
        // UTC.
        try { return string.IsNullOrEmpty(id) ? TimeZoneInfo.Utc : TimeZoneInfo.FindSystemTimeZoneById(id); }
        catch { return TimeZoneInfo.Utc; }
    }

    public static long NowMs => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    /// <summary>
    /// Whole hours since the Unix epoch; hour index h covers [h·3600000, (h+1)·3600000) ms
    /// throughout this class.
    /// </summary>
    public static long NowHour => DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 3600;
    /// <summary>
    /// A reading counts as actual only if it has ended by now; the current, unfinished hour is a
    /// prediction.
    /// </summary>
    public static string TypeOf(long endMs) => endMs <= NowMs ? "sensor_actual" : "sensor_prediction";

    public IEnumerable<PsgRt> SitePsgs(string siteId) => Psgs.Values.Where(p => string.Equals(p.Site.PlaceId, siteId, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Squared flat-map distance, with longitude scaled by the cosine of the query latitude: at 60°
    /// one degree of longitude counts as half a degree. Null when there are no groups.
    /// </summary>
    public PsgRt NearestPsg(double lat, double lon) => Psgs.Values
        .OrderBy(p => Math.Pow(p.Location.Latitude - lat, 2) + Math.Pow((p.Location.Longitude - lon) * Math.Cos(lat * Math.PI / 180), 2))
        .ThenBy(p => p.Def.Tags.Contains("APP:WEATHER:PRIMARY") ? 0 : 1)
        .FirstOrDefault();

    // ---------------------------------------------------------------- series

    static ulong Mix(ulong x)
    {
        // Bit mixing that relies on ulong multiplication wrapping in C#'s default unchecked
        // context; nearby inputs give unrelated outputs, which U turns into uniform draws.
        x += 0x9E3779B97F4A7C15UL;
        x = (x ^ (x >> 30)) * 0xBF58476D1CE4E5B9UL;
        x = (x ^ (x >> 27)) * 0x94D049BB133111EBUL;
        return x ^ (x >> 31);
    }

    /// <summary>Uniform [0,1) from seed, channel and index.</summary>
    static double U(long seed, long channel, long index) => (Mix(Mix(Mix((ulong)seed) ^ (ulong)channel) ^ (ulong)index) >> 11) / (double)(1UL << 53);

    /// <summary>About normal, mean 0, sd 1.</summary>
    static double G(long seed, long channel, long index) => (U(seed, channel, index) + U(seed, channel + 100, index) + U(seed, channel + 200, index) - 1.5) * 2;

    /// <summary>Day noise interpolated over the local day so that it has no steps at midnight.</summary>
    static double SmoothDay(long seed, long channel, double localDays)
    {
        // Smoothstep between the draws of day d and day d+1. At localDays 10.25: f = 0.25, s =
        // 0.15625, so the result is 0.84375·G(day 10) + 0.15625·G(day 11). Exactly at midnight it
        // equals one day's draw, with zero slope, so no step appears.
        var d = (long)Math.Floor(localDays);
        var f = localDays - d;
        var s = f * f * (3 - 2 * f);
        return G(seed, channel, d) * (1 - s) + G(seed, channel, d + 1) * s;
    }

    /// <summary>Local time of the middle of the UTC hour h.</summary>
    static DateTime LocalMid(StreamRt s, long h) => TimeZoneInfo.ConvertTimeFromUtc(DateTime.UnixEpoch.AddHours(h + 0.5), s.Psg.Tz);

    /// <summary>The stream's value (stored units) for the UTC hour h, or null outside its data.</summary>
    public double? Value(StreamRt s, long h, bool unbounded = false)
    {
        var d = s.Def;
        // The window is measured from the current hour, so it slides with the clock and a given h
        // can later drop out.
        var offset = h - NowHour;
        if (d.Values != null)
        {
            // See StartOffset: with StartOffset -3, the hour offset -3 reads Values[0].
            var i = offset - d.StartOffset;
            return i >= 0 && i < d.Values.Length ? d.Values[i] : null;
        }
        // With PastHours 4800 and FutureHours 384, offsets -4800 through 383 have data. unbounded
        // skips this check; Other relies on it so derived streams can read their inputs anywhere.
        if (!unbounded && (offset < -d.PastHours || offset >= d.FutureHours)) return null;
        var v = Compute(s, h);
        // A formula that yields NaN is treated as no data.
        if (v == null || double.IsNaN(v.Value)) return null;
        // Clamps first, then rounds.
        return Math.Round(Math.Clamp(v.Value, d.Min, d.Max), d.Decimals);
    }

    double? Other(StreamRt s, string phenomenaId, long h)
    {
        var o = s.Psg.Stream(phenomenaId);
        // Reads another stream of the same group at h, ignoring its window. It gives null when the
        // group has none, or when that stream is this one, so a stream never reads itself.
        return o == null || o == s ? null : Value(o, h, true);
    }

    double? Compute(StreamRt s, long h)
    {
        var d = s.Def;
        // Group seed × 7919, plus a stable hash of the phenomenon id, plus the whole part of the
        // depth, so each phenomenon and depth gets its own noise.
        var seed = s.Psg.Def.Seed * 7919L + StableHash(d.PhenomenaId) + (long)(d.Depth?.Value ?? 0);
        // The middle of the hour is used so that zones with half-hour offsets and DST changes fall
        // inside the right local hour.
        var local = LocalMid(s, h);
        var localHour = local.Hour + local.Minute / 60.0;
        // Days since the epoch counted on the local clock, so day numbers change at local
        // midnight.
        var localDays = (local - DateTime.UnixEpoch).TotalDays;
        var day = (long)Math.Floor(localDays);
        // Missing inputs fall back to 20, 60 and 0.
        double T() => Other(s, AirTemperature, h) ?? 20;
        double RH() => Other(s, RelativeHumidity, h) ?? 60;
        double RainAt(long hh) => Other(s, Rain, hh) ?? 0;
        switch (d.Kind)
        {
            case "rain":
                // One draw per local day decides whether it rains, then one per UTC hour. Squaring
                // the amount draw skews amounts toward small values and gives a mean of Max/3,
                // which RainNormal uses.
                if (U(seed, 3, day) >= d.Chance) return 0;
                return U(seed, 4, h) < d.HourChance ? d.Max * Math.Pow(U(seed, 5, h), 2) : 0;
            case "direction":
                var dir = d.Base + d.Amplitude * Math.Sin(2 * Math.PI * (localHour - d.PeakHour) / 24) + 70 * SmoothDay(seed, 1, localDays) + d.Noise * G(seed, 2, h);
                // % keeps the sign in C#, so 360 is added before the second %: -30 becomes 330.
                return ((dir % 360) + 360) % 360;
            case "vpd":
            {
                var t = T();
                // Saturation vapour pressure in kPa from temperature, times the humidity deficit.
                // At 20 and 60%, es ≈ 2.338 and the result is ≈ 0.935. The inputs' stored values
                // are used without conversion.
                var es = 0.6108 * Math.Exp(17.27 * t / (t + 237.3));
                return es * (1 - RH() / 100);
            }
            case "deltaT":
            {
                double t = T(), rh = RH();
                // Wet-bulb temperature estimated from dry-bulb temperature and relative humidity;
                // the result is dry minus wet bulb, never below 0.
                var tw = t * Math.Atan(0.151977 * Math.Sqrt(rh + 8.313659)) + Math.Atan(t + rh) - Math.Atan(rh - 1.676331)
                         + 0.00391838 * Math.Pow(rh, 1.5) * Math.Atan(0.023101 * rh) - 4.686035;
                return Math.Max(0, t - tw);
            }
            case "leafWetness":
                // Reads 100 in a raining hour; otherwise RH 85 gives 0, 90 gives 40, and 97.5 or
                // more gives 100.
                return RainAt(h) > 0 ? 100 : Math.Clamp((RH() - 85) * 8, 0, 100);
            case "eto":
            {
                // The sun shape is zero before 06:00 and after 19:00 local and peaks at 12:30. The
                // temperature factor is 1 at 20 and never below 0.2; the humidity factor is 0.6 at
                // RH 60.
                var sun = Math.Max(0, Math.Sin(Math.PI * (localHour - 6) / 13));
                return d.Factor * sun * Math.Max(0.2, 1 + (T() - 20) / 30) * (1.2 - RH() / 100);
            }
            case "etc":
                return (Other(s, Eto, h) ?? 0) * d.Factor;
            case "waterBalance":
                // Rain minus crop ET; when the group has no crop ET it uses reference ET, and 0
                // when neither exists.
                return RainAt(h) - (Other(s, Etc, h) ?? Other(s, Eto, h) ?? 0);
            case "rainProbability":
                // Rain in the previous, current or next hour gives 60–95; otherwise 3–30, skewed
                // low by multiplying two draws.
                return RainAt(h - 1) + RainAt(h) + RainAt(h + 1) > 0 ? 60 + 35 * U(seed, 6, h) : 3 + 27 * U(seed, 6, h) * U(seed, 7, h);
            default: // diurnal
                var doy = local.DayOfYear;
                return d.Base + s.Shift
                       + d.AnnualAmplitude * Math.Cos(2 * Math.PI * (doy - d.AnnualPeakDay) / 365.25)
                       + d.Amplitude * Math.Cos(2 * Math.PI * (localHour - d.PeakHour) / 24)
                       + d.DayNoise * SmoothDay(seed, 1, localDays)
                       + d.Noise * G(seed, 2, h);
        }
    }

    /// <summary>
    /// Unlike string.GetHashCode, which .NET randomises per process, this gives the same value on
    /// every run, in [0, 1000003). Null hashes as an empty string.
    /// </summary>
    static long StableHash(string text)
    {
        long h = 17;
        foreach (var c in text ?? "") h = (h * 31 + c) % 1_000_003;
        return h;
    }

    /// <summary>The climatological normal of a diurnal stream (no noise) for a local day: (min, max, mean).</summary>
    public (double Min, double Max, double Mean) Normal(StreamRt s, DateTime localDay)
    {
        var d = s.Def;
        // The diurnal mean for the day with the noise left out. Min and max are mean ±
        // |Amplitude|, so a negative amplitude still keeps min ≤ max; no clamping or rounding is
        // applied.
        var mean = d.Base + s.Shift + d.AnnualAmplitude * Math.Cos(2 * Math.PI * (localDay.DayOfYear - d.AnnualPeakDay) / 365.25);
        return (mean - Math.Abs(d.Amplitude), mean + Math.Abs(d.Amplitude), mean);
    }

    /// <summary>Expected daily rain of a rain stream.</summary>
    public static double RainNormal(StreamDef d) => d.Chance * d.HourChance * 24 * d.Max / 3;

    // ---------------------------------------------------------------- readings

    /// <summary>Hours (UTC index) that overlap [fromMs, toMs).</summary>
    public static IEnumerable<long> Hours(long fromMs, long toMs)
    {
        // From 01:30 to 02:30 this yields hours 1 and 2. An empty or reversed range yields
        // nothing.
        for (var h = Math.DivRem(fromMs, 3600_000L, out _); h * 3600_000L < toMs; h++)
            if ((h + 1) * 3600_000L > fromMs) yield return h;
    }

    /// <summary>
    /// The local date's midnight in tz converted to UTC ms; the time of day of localDate is
    /// dropped.
    /// </summary>
    public static long LocalMidnightMs(DateTime localDate, TimeZoneInfo tz) =>
        new DateTimeOffset(TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(localDate.Date, DateTimeKind.Unspecified), tz)).ToUnixTimeMilliseconds();

    /// <summary>Local days overlapping [fromMs, toMs) as (startMs, endMs).</summary>
    public static IEnumerable<(long Start, long End, DateTime Date)> Days(long fromMs, long toMs, TimeZoneInfo tz)
    {
        // Starts from the local date that contains fromMs. Days are whole local days bounded by
        // consecutive midnights, so they are not clipped to the range, and DST days have 23 or 25
        // hours. The guard stops after 2000 days.
        var date = TimeZoneInfo.ConvertTimeFromUtc(DateTimeOffset.FromUnixTimeMilliseconds(fromMs).UtcDateTime, tz).Date;
        for (var guard = 0; guard < 2000; guard++, date = date.AddDays(1))
        {
            long start = LocalMidnightMs(date, tz), end = LocalMidnightMs(date.AddDays(1), tz);
            if (start >= toMs) yield break;
            if (end > fromMs) yield return (start, end, date);
        }
    }

    public Reading Aggregate(StreamRt s, IEnumerable<long> hours, long start, long end, bool unbounded = false)
    {
        // Hours without a value are dropped, so averages and sums cover only hours with data.
        var values = hours.Select(h => (h, v: Value(s, h, unbounded))).Where(x => x.v != null).Select(x => (x.h, v: x.v.Value)).ToList();
        if (values.Count == 0) return null;
        // MinBy and MaxBy keep the first hour of equal values.
        var min = values.MinBy(x => x.v);
        var max = values.MaxBy(x => x.v);
        double? dir = null;
        // Direction streams average their own values; wind speed and gust take the group's
        // direction stream; others have no direction.
        var dirStream = s.Def.PhenomenaId == WindDirection ? s : s.Def.PhenomenaId is WindSpeed or WindGust ? s.Psg.Stream(WindDirection) : null;
        if (dirStream != null)
        {
            double x = 0, y = 0;
            // Vector mean over the hours that have data: 350° and 10° average to 0°, not 180°. If
            // no hour has a direction, Atan2(0,0) gives 0.
            foreach (var (h, _) in values)
                if (Value(dirStream, h, unbounded) is { } deg) { x += Math.Cos(deg * Math.PI / 180); y += Math.Sin(deg * Math.PI / 180); }
            dir = Math.Round((Math.Atan2(y, x) * 180 / Math.PI + 360) % 360, 0);
        }
        var isDir = s.Def.PhenomenaId == WindDirection;
        // For a direction stream, avg, min and max are all the circular mean and sum is null.
        // Others round to one more place than the stream.
        var avg = isDir ? dir.Value : Math.Round(values.Average(x => x.v), s.Def.Decimals + 1);
        // MinT and MaxT point to the middle of the extreme hour.
        return new Reading(start, end, avg, isDir ? avg : min.v, (min.h * 3600_000L) + 1800_000L, isDir ? avg : max.v, (max.h * 3600_000L) + 1800_000L,
            isDir ? null : Math.Round(values.Sum(x => x.v), s.Def.Decimals + 1), dir, TypeOf(end));
    }

    /// <summary>Readings of a stream over [fromMs, toMs) at the frequency (raw, hourly, daily); sumUp gives one reading over all.</summary>
    public List<Reading> Readings(StreamRt s, long fromMs, long toMs, string frequency, bool sumUp, int limit, bool unbounded = false)
    {
        var list = new List<Reading>();
        if (sumUp)
        {
            // With sumUp and "daily", the hours of every whole local day touching the range are
            // included, but the single reading still reports fromMs to toMs.
            var all = frequency == "daily" ? Days(fromMs, toMs, s.Psg.Tz).SelectMany(d => Hours(d.Start, d.End)) : Hours(fromMs, toMs);
            var r = Aggregate(s, all, fromMs, toMs, unbounded);
            if (r != null) list.Add(r);
            return list;
        }
        if (frequency == "daily")
        {
            // One reading per local day; days without data are left out.
            foreach (var day in Days(fromMs, toMs, s.Psg.Tz))
                if (Aggregate(s, Hours(day.Start, day.End), day.Start, day.End, unbounded) is { } r) list.Add(r);
        }
        else
        {
            // Every frequency other than "daily", "raw" included, gives one reading per hour.
            foreach (var h in Hours(fromMs, toMs))
                if (Aggregate(s, new[] { h }, h * 3600_000L, (h + 1) * 3600_000L, unbounded) is { } r) list.Add(r);
        }
        // The limit is applied after the full list is built; zero or less keeps all.
        return limit > 0 ? list.Take(limit).ToList() : list;
    }

    /// <summary>The last hourly reading that ended at or before now.</summary>
    public Reading Latest(StreamRt s)
    {
        // Scans back from the last finished hour through 719 hours, with the window applied, so
        // nothing beyond PastHours is found.
        for (var h = NowHour - 1; h > NowHour - 24 * 30; h--)
            if (Aggregate(s, new[] { h }, h * 3600_000L, (h + 1) * 3600_000L) is { } r) return r;
        return null;
    }

    // ---------------------------------------------------------------- units

    /// <summary>Maps "&lt;phenomenonId or name/alias&gt;:&lt;unit&gt;" entries to target units by phenomenon id.</summary>
    public Dictionary<string, string> TargetUnits(IEnumerable<string> entries)
    {
        var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var byName = new List<(string Id, string Unit)>();
        foreach (var entry in entries.Where(e => !string.IsNullOrWhiteSpace(e)))
        {
            // Splits at the first colon, so a unit may itself contain colons. Entries without a
            // key before a colon are skipped.
            var i = entry.IndexOf(':');
            if (i <= 0) continue;
            string key = entry[..i].Trim(), unit = entry[(i + 1)..].Trim();
            // Keys that are phenomenon ids are kept as given; any other key is matched against
            // every phenomenon's name, description and aliases.
            if (Phenomena.ContainsKey(key) || Psgs.Values.Any(p => p.Stream(key) != null)) map[key] = unit;
            else
                foreach (var p in Phenomena.Values.Where(p => Matches(p, key)))
                    byName.Add((p.Id, unit));
        }
        // TryAdd lets id entries beat name entries whatever their order, and the first name entry
        // wins among names. ["Air Temperature:degF", "<its id>:degC"] gives degC.
        foreach (var (id, unit) in byName) map.TryAdd(id, unit);
        return map;
    }

    public static bool Matches(PhenomenonDef p, string key) =>
        string.Equals(p.Name, key, StringComparison.OrdinalIgnoreCase) || string.Equals(p.Description, key, StringComparison.OrdinalIgnoreCase)
        || (p.Aliases?.Any(a => string.Equals(a, key, StringComparison.OrdinalIgnoreCase)) ?? false);

    /// <summary>A conversion between two units, or null when there is none.</summary>
    public static Func<double, double> Converter(string from, string to, bool delta)
    {
        // Returns identity, not null, when either unit is missing or the two match ignoring case.
        if (string.IsNullOrEmpty(to) || string.IsNullOrEmpty(from) || string.Equals(from, to, StringComparison.OrdinalIgnoreCase)) return x => x;
        // Only the listed direct pairs exist, matched after lowercasing; a pair such as m to in
        // gives null. With delta, temperature differences are scaled without the 32 offset: a rise
        // of 10 degC is 18 degF.
        return (from.ToLowerInvariant(), to.ToLowerInvariant()) switch
        {
            ("degc", "degf") => delta ? x => x * 1.8 : x => x * 1.8 + 32,
            ("degf", "degc") => delta ? x => x / 1.8 : x => (x - 32) / 1.8,
            ("mm", "in") => x => x / 25.4,
            ("in", "mm") => x => x * 25.4,
            ("mm", "cm") => x => x / 10,
            ("cm", "mm") => x => x * 10,
            ("cm", "in") => x => x / 2.54,
            ("in", "cm") => x => x * 2.54,
            ("mm", "m") => x => x / 1000,
            ("m", "mm") => x => x * 1000,
            ("km h-1", "mi h-1") => x => x / 1.609344,
            ("mi h-1", "km h-1") => x => x * 1.609344,
            ("km h-1", "m s-1") => x => x / 3.6,
            ("m s-1", "km h-1") => x => x * 3.6,
            ("hpa", "inhg") => x => x * 0.0295299830714,
            ("inhg", "hpa") => x => x / 0.0295299830714,
            ("kpa", "hpa") => x => x * 10,
            ("hpa", "kpa") => x => x / 10,
            _ => null
        };
    }

    /// <summary>The unit to serve and its conversion: the requested unit when it can be reached, else the stored one.</summary>
    public (string Unit, Func<double, double> Convert, int Decimals) UnitFor(StreamRt s, Dictionary<string, string> targets)
    {
        var stored = s.Def.Units;
        // Delta requires MeasurementType to be exactly "delta".
        var delta = Phenomena.TryGetValue(s.Def.PhenomenaId, out var p) && p.MeasurementType == "delta";
        if (targets != null && targets.TryGetValue(s.Def.PhenomenaId, out var target) && Converter(stored, target, delta) is { } f)
            return (target, f, s.Def.Decimals + (target is "in" or "inHg" ? 2 : 0));
        return (stored, x => x, s.Def.Decimals);
    }

    public static string Compass(double? degrees)
    {
        if (degrees == null) return null;
        string[] points = ["N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE", "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW"];
        // Sixteen 22.5° sectors; negatives are wrapped first. 350 gives 15.56, rounded to 16, then
        // % 16 gives N. Math.Round sends halves to the even point: 11.25 gives N.
        return points[(int)Math.Round(((degrees.Value % 360) + 360) % 360 / 22.5) % 16];
    }

    // ---------------------------------------------------------------- SOPs

    public IEnumerable<SopDef> SopsFor(string psgId) =>
        Data.Sops.Where(s => s.Psgs.Count == 0 || s.Psgs.Contains("*") || s.Psgs.Contains(psgId, StringComparer.OrdinalIgnoreCase));

    /// <summary>
    /// Evaluates one SOP for the UTC hour h at a stream group: each "phenomena" rule's conditions
    /// (function, value, unit) over the stored value; a "date" rule outside its ranges gives "na".
    /// Returns null when the hour has no data at all.
    /// </summary>
    public Dictionary<string, string> EvaluateSop(SopDef sop, PsgRt psg, long h)
    {
        var result = new Dictionary<string, string>();
        // With no config or no rules the result is just sopEval "true" (0 of 0 passed) and no
        // score.
        var rules = sop.Config?["rules"]?.AsArray() ?? new JsonArray();
        int total = 0, passed = 0;
        bool missing = false, inDates = true, any = false;
        // The start of the hour, used only for date rules.
        var local = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UnixEpoch.AddHours(h), psg.Tz);
        foreach (var rule in rules)
        {
            var type = rule?["type"]?.GetValue<string>();
            var conditions = rule?["conditions"]?.AsArray() ?? new JsonArray();
            if (type == "date")
            {
                // Each date rule overwrites inDates, so the last date rule decides; one matching
                // condition puts the hour in range.
                inDates = conditions.Any(c => InDateRanges(c?["value"], local));
                continue;
            }
            var phenomenaId = rule?["phenomenaId"]?.GetValue<string>();
            // Rules that are not date rules and lack a phenomenaId are neither evaluated nor
            // counted.
            if (phenomenaId == null) continue;
            total++;
            var mapping = rule["mapping"];
            string evalKey = mapping?["eval"]?.GetValue<string>(), metricKey = mapping?["metric"]?.GetValue<string>();
            var stream = psg.Stream(phenomenaId);
            // Windowed value: a missing stream or an hour outside the window marks the rule
            // "error".
            var stored = stream == null ? null : Value(stream, h);
            if (stored == null)
            {
                missing = true;
                if (evalKey != null) result[evalKey] = "error";
                continue;
            }
            any = true;
            var ok = true;
            // The metric is reported in the unit of the last condition; with no conditions it is
            // the stored value and the rule passes.
            double shown = stored.Value;
            foreach (var c in conditions)
            {
                var unit = c?["unit"]?.GetValue<string>();
                // An unknown unit pair compares the stored value unconverted. Example: stored 30
                // degC against "gt 80" in degF becomes 86 > 80, so it passes.
                var f = Converter(stream.Def.Units, unit, Phenomena.TryGetValue(phenomenaId, out var p) && p.MeasurementType == "delta") ?? (x => x);
                var v = f(stored.Value);
                shown = v;
                // &= evaluates every condition; there is no short-circuit.
                ok &= Holds(c?["function"]?.GetValue<string>(), v, c?["value"]);
            }
            if (ok) passed++;
            if (evalKey != null) result[evalKey] = ok ? "true" : "false";
            if (metricKey != null) result[metricKey] = Math.Round(shown, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        // Null only when no counted rule had data; partial data gives "error" instead.
        if (!any && missing) return null;
        var count = sop.Evaluation == "count";
        // "na" outside the dates beats "error", which beats the pass result.
        result["sopEval"] = !inDates ? "na" : missing ? "error" : count ? passed.ToString() : (passed == total ? "true" : "false");
        // A named score phenomenon gives its windowed value, and no sopScore when the group lacks
        // it. Otherwise "count" gives the number passed, or the percentage: 2 of 3 gives 66.67.
        double? score = sop.Score != null ? (psg.Stream(sop.Score) is { } ss ? Value(ss, h) : null)
            : count ? passed : total == 0 ? null : Math.Round(100.0 * passed / total, 2);
        if (score != null) result["sopScore"] = score.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        return result;
    }

    static bool Holds(string function, double v, JsonNode value)
    {
        // Accepts JSON numbers or numeric text, read with invariant culture.
        double N(JsonNode n) => n is JsonValue jv && jv.TryGetValue<double>(out var d) ? d : double.Parse(n!.ToString(), System.Globalization.CultureInfo.InvariantCulture);
        try
        {
            // An unknown or null function gives false, and so does a value that is missing or
            // unreadable, because the exception is caught. "between" includes both ends; eq and ne
            // use a 1e-9 tolerance.
            return function?.ToLowerInvariant() switch
            {
                "gt" or ">" => v > N(value),
                "gte" or ">=" => v >= N(value),
                "lt" or "<" => v < N(value),
                "lte" or "<=" => v <= N(value),
                "eq" or "==" => Math.Abs(v - N(value)) < 1e-9,
                "ne" or "!=" => Math.Abs(v - N(value)) >= 1e-9,
                "between" => v >= N(value[0]) && v <= N(value[1]),
                "outside" => v < N(value[0]) || v > N(value[1]),
                _ => false
            };
        }
        catch { return false; }
    }

    /// <summary>
    /// Formats are tried in order, so "03-04" matches dd-MM and reads as 3 April; MM-dd is reached
    /// only when no day-first format fits.
    /// </summary>
    static readonly string[] DateMonthFormats = ["dd-MM", "d-M", "dd/MM", "d/M", "dd-MMM", "d-MMM", "dd MMM", "d MMM", "MM-dd"];

    /// <summary>A date condition value: JSON text (or array) of {start, end} day-month ranges; an end before its start wraps the year.</summary>
    static bool InDateRanges(JsonNode value, DateTime local)
    {
        try
        {
            // The value may be a JSON string holding the array, or the array itself.
            var ranges = value is JsonValue v && v.TryGetValue<string>(out var text) ? JsonNode.Parse(text)!.AsArray() : value!.AsArray();
            foreach (var r in ranges)
            {
                var start = DateTime.ParseExact(r!["start"]!.GetValue<string>(), DateMonthFormats, System.Globalization.CultureInfo.InvariantCulture).DayOfYear;
                var end = DateTime.ParseExact(r["end"]!.GetValue<string>(), DateMonthFormats, System.Globalization.CultureInfo.InvariantCulture).DayOfYear;
                // Today's day of year is taken in a fixed non-leap year.
                var doy = new DateTime(2001, local.Month, local.Day).DayOfYear;
                // A range from 1 Nov to 31 Mar (days 305 and 90) wraps: days ≥ 305 or ≤ 90 match.
                if (start <= end ? doy >= start && doy <= end : doy >= start || doy <= end) return true;
            }
        }
        catch { return true; }
        return false;
    }
}
