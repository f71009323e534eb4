// Local replacement of the farm-data REST API, and a plain stand-in of the Auth0 sign-in service (any user may sign in): the HTTP endpoints.
// Start: dotnet run --project stubs/FarmApi -- --urls http://127.0.0.1:5080 [--data FILE]
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.Json.Nodes;
using FarmApi;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
if (string.IsNullOrEmpty(app.Configuration["urls"])) app.Urls.Add("http://127.0.0.1:5080");

var dataPath = app.Configuration["data"];
dataPath = dataPath == null ? Path.Combine(AppContext.BaseDirectory, "farmdata.json")
    : File.Exists(dataPath) ? dataPath : Path.Combine(AppContext.BaseDirectory, dataPath);
var farm = new Farm(FarmData.Load(dataPath));
var auth = new SignIn(farm.Data.DefaultUser);
var sopConfigs = new ConcurrentDictionary<string, JsonNode>(StringComparer.OrdinalIgnoreCase);
var userEvents = new ConcurrentQueue<JsonNode>();
Console.WriteLine($"FarmApi: data {Path.GetFullPath(dataPath)}: {farm.Data.Sites.Count} sites, {farm.Psgs.Count} stream groups, {farm.Streams.Count} streams");

// One line per request; /api needs no token unless the data says requireAuth, but a token is
// checked when present and the server's own tokens always pass.
app.Use(async (ctx, next) =>
{
    if (ctx.Request.Path.StartsWithSegments("/api", StringComparison.OrdinalIgnoreCase))
    {
        var header = ctx.Request.Headers.Authorization.ToString();
        var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : null;
        var user = auth.Validate(token)?["sub"]?.GetValue<string>();
        if (user == null && farm.Data.RequireAuth)
        {
            ctx.Response.StatusCode = 401;
            Console.WriteLine($"{ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> 401");
            return;
        }
        ctx.Items["user"] = user;
    }
    await next();
    Console.WriteLine($"{ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> {ctx.Response.StatusCode}");
});

string Q(HttpContext ctx, string key) => ctx.Request.Query[key].FirstOrDefault(v => !string.IsNullOrWhiteSpace(v));
List<string> QList(HttpContext ctx, string key) => ctx.Request.Query[key].Where(v => !string.IsNullOrWhiteSpace(v)).SelectMany(v => v.Split(',')).Select(v => v.Trim()).ToList();
bool? QBool(HttpContext ctx, string key) => bool.TryParse(Q(ctx, key), out var b) ? b : null;
long QLong(HttpContext ctx, string key, long fallback) => long.TryParse(Q(ctx, key), out var l) ? l : fallback;
double QDouble(HttpContext ctx, string key) => double.Parse(Q(ctx, key) ?? "0", CultureInfo.InvariantCulture);
string Inv(double v) => v.ToString(CultureInfo.InvariantCulture);
IResult NotFound(string what) => Results.NotFound(new { code = "NotFound", description = what });

object PhenomenonJson(string id, string fallbackName) => farm.Phenomena.TryGetValue(id, out var p)
    ? new { id = p.Id, name = p.Name, description = p.Description, aliases = p.Aliases ?? new List<string>(), validUnitsOfMeasure = p.ValidUnitsOfMeasure ?? new List<string>(), measurementType = p.MeasurementType }
    : new { id, name = fallbackName, description = fallbackName, aliases = new List<string>(), validUnitsOfMeasure = new List<string>(), measurementType = (string)null };

// The value of one reading in the requested units (stream group readings, 180-day outlook, latest readings).
object ValueJson(StreamRt s, Reading r, (string Unit, Func<double, double> Convert, int Decimals) u, (double? Min, double? Max, double? Precip)? climo = null)
{
    double? C(double? x) => x == null ? null : Math.Round(u.Convert(x.Value), u.Decimals + 1);
    var isWind = s.Def.PhenomenaId is Farm.WindDirection or Farm.WindSpeed or Farm.WindGust;
    return new
    {
        average = C(r.Avg),
        maximum = C(r.Max),
        maximumTime = r.MaxT,
        minimum = C(r.Min),
        minimumTime = r.MinT,
        sum = C(r.Sum),
        windDirectionCompass = isWind ? Farm.Compass(r.Dir) : null,
        windDirectionDegrees = r.Dir ?? 0,
        units = u.Unit,
        minimumClimo = C(climo?.Min),
        maximumClimo = C(climo?.Max),
        precipClimo = C(climo?.Precip)
    };
}

// The reading shape of one stream's readings (stream group readings, 180-day outlook), converted to the requested units.
object ReadingsJson(StreamRt s, IEnumerable<Reading> readings, Dictionary<string, string> targets, string depthUnit, string type = null, Func<Reading, (double? Min, double? Max, double? Precip)> climo = null)
{
    var u = farm.UnitFor(s, targets);
    object depth = null;
    if (s.Def.Depth != null)
    {
        var du = string.IsNullOrEmpty(depthUnit) ? s.Def.Depth.Units : depthUnit;
        var f = Farm.Converter(s.Def.Depth.Units, du, false);
        depth = f == null ? new { value = s.Def.Depth.Value, units = s.Def.Depth.Units } : new { value = Math.Round(f(s.Def.Depth.Value), 1), units = du };
    }
    return new
    {
        phenomena = PhenomenonJson(s.Def.PhenomenaId, s.Def.Name),
        metadata = new { name = s.Def.Name, units = u.Unit, type = "sensor", depth },
        data = readings.Select(r => new
        {
            timeStart = r.Start,
            timeEnd = r.End,
            timeRecorded = Math.Min(r.End, Farm.NowHour * 3600_000L),
            type = type ?? r.Type,
            value = ValueJson(s, r, u, climo?.Invoke(r))
        }).ToList()
    };
}

// ------------------------------------------------------------------ app version, app metadata, sites, user events

app.MapGet("/api/v1/versions", (HttpContext ctx) =>
{
    // Not newer than the app's own version unless the data file names one.
    var appVersion = Q(ctx, "AppVersion") ?? "1.0.0";
    var v = farm.Data.Versions;
    return Results.Json(new { message = v.Message ?? "", success = true, androidVersion = v.AndroidVersion ?? appVersion, iosVersion = v.IosVersion ?? appVersion });
});

app.MapGet("/api/v1/app-metadata", () => Results.Json((JsonNode)farm.Data.AppMetadata ?? new JsonObject
{
    ["display_readings_hourly"] = new JsonObject { ["dev"] = new JsonArray(), ["uat"] = new JsonArray(), ["prd"] = new JsonArray() }
}));

app.MapGet("/api/v1/place_hierarchies/expanded", () => Results.Json(new[]
{
    new
    {
        org_id = farm.Data.Organisation.OrgId,
        name = farm.Data.Organisation.Name,
        sites = farm.Data.Sites.Select(site => new
        {
            place_id = site.PlaceId,
            site_name = site.SiteName,
            statusId = site.StatusId,
            timezone = site.Timezone,
            timeZoneId = site.TimeZoneId ?? site.Timezone,
            microsoftTimeZone = site.MicrosoftTimeZone,
            griddedWeatherLatitude = site.GriddedWeatherLatitude ?? (site.Locations.Count > 0 ? Math.Round(site.Locations.Average(l => l.Latitude), 4) : null),
            griddedWeatherLongitude = site.GriddedWeatherLongitude ?? (site.Locations.Count > 0 ? Math.Round(site.Locations.Average(l => l.Longitude), 4) : null),
            boundaries = site.Boundaries.Select(b => new { lat = b.Lat, lng = b.Lng }),
            locations = site.Locations.Select(l => new
            {
                place_id = l.PlaceId,
                site_name = l.SiteName,
                timezone = l.Timezone,
                psgs = l.Psgs.Select(p => new { psg_id = p.Id, tags = p.Tags }),
                plantings = l.Plantings.Select(p => new { planting_id = p.Id, name = p.Name }),
                latlong = new { type = "Point", coordinates = new[] { l.Longitude, l.Latitude } }
            })
        })
    }
}));

app.MapPost("/api/v1/UserEvent/NotifyUserEvent", async (HttpContext ctx) =>
{
    var body = await JsonNode.ParseAsync(ctx.Request.Body) ?? new JsonObject();
    body["receivedAt"] = DateTimeOffset.UtcNow.ToString("o");
    userEvents.Enqueue(body);
    Console.WriteLine($"user event: {body["eventType"]} user={body["userId"]} place={body["placeId"]} source={body["source"]}");
    return Results.Ok();
});
app.MapGet("/api/v1/UserEvent", () => Results.Json(userEvents.ToArray()));

// ------------------------------------------------------------------ stream group readings and SOP evaluations (same path)

app.MapGet("/api/v1/PhenomenaStreamGroup/{psgId}/Reading", (HttpContext ctx, string psgId) =>
{
    if (!farm.Psgs.TryGetValue(psgId, out var psg)) return NotFound($"stream group {psgId}");
    var phenomena = QList(ctx, "phenomena");
    long from = QLong(ctx, "timeStart", Farm.NowMs - 86400_000L), to = QLong(ctx, "timeEnd", Farm.NowMs);
    var frequency = (Q(ctx, "frequency") ?? "raw").ToLowerInvariant();
    bool? actuals = QBool(ctx, "actuals"), predictions = QBool(ctx, "predictions");

    if (ctx.Request.Query.ContainsKey("actuals") || ctx.Request.Query.ContainsKey("predictions"))
    {
        // Hourly SOP evaluations, or plain values for streams (wind direction with sops=false).
        var sops = QBool(ctx, "sops") ?? true;
        var hours = Farm.Hours(from, to).Where(h => (h + 1) * 3600_000L <= Farm.NowMs ? actuals == true : predictions == true).ToList();
        var result = new List<object>();
        foreach (var id in phenomena)
        {
            var sop = sops ? farm.SopsFor(psg.Def.Id).FirstOrDefault(x => string.Equals(x.Phenomena, id, StringComparison.OrdinalIgnoreCase)) : null;
            var stream = psg.Stream(id);
            if (sop == null && stream == null) continue;
            var data = new List<object>();
            foreach (var h in hours)
            {
                Dictionary<string, string> value;
                if (sop != null) value = farm.EvaluateSop(sop, psg, h);
                else if (farm.Aggregate(stream, new[] { h }, h * 3600_000L, (h + 1) * 3600_000L) is { } r)
                {
                    value = new Dictionary<string, string> { ["average"] = Inv(r.Avg ?? 0), ["minimum"] = Inv(r.Min ?? 0), ["maximum"] = Inv(r.Max ?? 0), ["units"] = stream.Def.Units };
                    if (r.Sum != null) value["sum"] = Inv(r.Sum.Value);
                    if (r.Dir != null) { value["windDirectionDegrees"] = Inv(r.Dir.Value); value["windDirectionCompass"] = Farm.Compass(r.Dir); }
                }
                else value = null;
                if (value == null) continue;
                var end = (h + 1) * 3600_000L;
                data.Add(new { timeStart = h * 3600_000L, timeEnd = end, timeRecorded = Math.Min(end, Farm.NowHour * 3600_000L), value });
            }
            result.Add(new
            {
                phenomena = new { id, description = sop?.Name ?? (farm.Phenomena.TryGetValue(id, out var p) ? p.Description : stream.Def.Name) },
                metadata = new { units = sop != null ? "" : stream.Def.Units, valid_months = new List<string>(), valid_hours = "0-23" },
                data
            });
        }
        return Results.Json(new { readings = result });
    }

    // Stream group readings: filtered by phenomena and time, aggregated to the frequency, converted to the units asked.
    var targets = farm.TargetUnits(ctx.Request.Query["unitOfMeasure"].Where(v => v != null));
    var sumUp = QBool(ctx, "sumUp") ?? false;
    var limit = (int)QLong(ctx, "limit", 0);
    var depthUnit = Q(ctx, "depthUnit");
    var streams = phenomena.Count == 0 ? psg.Streams : psg.Streams.Where(s => phenomena.Contains(s.Def.PhenomenaId, StringComparer.OrdinalIgnoreCase));
    var readings = streams.Select(s => (s, list: farm.Readings(s, from, to, frequency, sumUp, limit)))
        .Where(x => x.list.Count > 0)
        .Select(x => ReadingsJson(x.s, x.list, targets, depthUnit)).ToList();
    return Results.Json(new { readings });
});

// ------------------------------------------------------------------ 180-day outlook

app.MapGet("/api/v1/180dayweather/reading", (HttpContext ctx) =>
{
    var psg = farm.NearestPsg(QDouble(ctx, "lat"), QDouble(ctx, "long"));
    if (psg == null) return Results.Json(new { readings = Array.Empty<object>() });
    var outlook = farm.Data.Outlook;
    long from = QLong(ctx, "timeStart", Farm.NowMs), to = Math.Min(QLong(ctx, "timeEnd", Farm.NowMs + 180 * 86400_000L), Farm.NowMs + outlook.HorizonDays * 86400_000L);
    var frequency = (Q(ctx, "frequency") ?? "daily").ToLowerInvariant();
    var targets = farm.TargetUnits(ctx.Request.Query["unitOfMeasure"].Where(v => v != null));
    var phenomena = QList(ctx, "phenomena");
    var readings = new List<object>();
    foreach (var s in psg.Streams.Where(s => phenomena.Count == 0 || phenomena.Contains(s.Def.PhenomenaId, StringComparer.OrdinalIgnoreCase)))
    {
        var list = farm.Readings(s, from, to, frequency == "raw" ? "hourly" : frequency, false, 0, unbounded: true);
        if (list.Count == 0) continue;
        (double?, double?, double?) Climo(Reading r)
        {
            var date = TimeZoneInfo.ConvertTimeFromUtc(DateTimeOffset.FromUnixTimeMilliseconds(r.Start).UtcDateTime, psg.Tz).Date;
            if (s.Def.Kind == "rain") return (null, null, Math.Round(Farm.RainNormal(s.Def) * (r.End - r.Start) / 86400_000.0, 2));
            if (s.Def.Kind != "diurnal") return (null, null, null);
            var n = farm.Normal(s, date);
            return (n.Min, n.Max, null);
        }
        readings.Add(ReadingsJson(s, list, targets, null, outlook.Type, Climo));
    }
    return Results.Json(new { readings });
});

// ------------------------------------------------------------------ streams, latest readings, stream groups

object StreamJson(StreamRt s, string heightUnit)
{
    var height = s.Def.Height;
    var unit = s.Def.HeightUnit;
    if (height != null && !string.IsNullOrEmpty(heightUnit) && Farm.Converter(unit, heightUnit, false) is { } f) { height = Math.Round(f(height.Value), 1); unit = heightUnit; }
    return new
    {
        id = s.Id,
        phenomenaId = s.Def.PhenomenaId,
        name = s.Def.Name,
        height,
        heightUnit = unit,
        timeZone = s.Psg.Location.Timezone,
        location = new { latitude = s.Psg.Location.Latitude, longitude = s.Psg.Location.Longitude },
        sensors = new[] { new { sensorId = "sensor-" + s.Id, sourceId = s.Psg.Def.Id, start = (Farm.NowHour - s.Def.PastHours) * 3600_000L, end = (long?)null } }
    };
}

app.MapGet("/api/v1/PhenomenaStreamGroup/{psgId}/PhenomenaStreams", (HttpContext ctx, string psgId) =>
    farm.Psgs.TryGetValue(psgId, out var psg) ? Results.Json(psg.Streams.Select(s => StreamJson(s, Q(ctx, "heightUnit")))) : NotFound($"stream group {psgId}"));

app.MapGet("/api/v1/Reading/Latest", (HttpContext ctx) =>
{
    var place = Q(ctx, "placeId");
    var psgs = farm.SitePsgs(place).ToList();
    if (psgs.Count == 0) psgs = farm.Psgs.Values.Where(p => string.Equals(p.Location.PlaceId, place, StringComparison.OrdinalIgnoreCase)).ToList();
    var ids = QList(ctx, "phenomenaIds");
    var targets = farm.TargetUnits(ctx.Request.Query["unitOfMeasure"].Where(v => v != null));
    // A phenomenon asked for by a readable name in unitOfMeasure is answered under that name.
    var keys = ctx.Request.Query["unitOfMeasure"].Where(v => v != null && v.IndexOf(':') > 0).Select(v => v[..v.IndexOf(':')].Trim())
        .SelectMany(k => farm.Phenomena.Values.Where(p => Farm.Matches(p, k)).Select(p => (p.Id, k)))
        .DistinctBy(x => x.Id).ToDictionary(x => x.Id, x => x.k, StringComparer.OrdinalIgnoreCase);
    var result = psgs.SelectMany(p => p.Streams)
        .Where(s => ids.Count == 0 || ids.Contains(s.Def.PhenomenaId, StringComparer.OrdinalIgnoreCase))
        .Select(s => (s, r: farm.Latest(s))).Where(x => x.r != null)
        .GroupBy(x => keys.GetValueOrDefault(x.s.Def.PhenomenaId, x.s.Def.PhenomenaId))
        .Select(g => new
        {
            phenomenaId = g.Key,
            readings = g.Select(x => new
            {
                phenomenaStreamGroupId = x.s.Psg.Def.Id,
                phenomenaStreamId = x.s.Id,
                timeStart = x.r.Start,
                timeEnd = x.r.End,
                value = ValueJson(x.s, x.r, farm.UnitFor(x.s, targets))
            }).ToList()
        });
    return Results.Json(result);
});

app.MapGet("/api/v1/PhenomenaStreamGroup/{psgId}", (string psgId) =>
{
    if (!farm.Psgs.TryGetValue(psgId, out var psg)) return NotFound($"stream group {psgId}");
    return Results.Json(new
    {
        id = psg.Def.Id,
        name = psg.Def.Name ?? psg.Location.SiteName,
        timeZone = psg.Location.Timezone,
        weatherLocationId = psg.Location.PlaceId,
        isWeatherStation = psg.Def.IsWeatherStation,
        latitude = psg.Location.Latitude,
        longitude = psg.Location.Longitude,
        companyId = psg.Def.CompanyId ?? farm.Data.Organisation.OrgId,
        phenomenaStreams = psg.Streams.Select(s => new { phenomenaStreamId = s.Id })
    });
});

app.MapGet("/api/v1/PhenomenaStream/{id}", (HttpContext ctx, string id) =>
    farm.Streams.TryGetValue(id, out var s) ? Results.Json(StreamJson(s, Q(ctx, "heightUnit"))) : NotFound($"stream {id}"));

// ------------------------------------------------------------------ growth stages

app.MapGet("/api/v1/plantings/{plantingId}/growth_stages", (string plantingId) =>
{
    var found = farm.Data.Sites.SelectMany(s => s.Locations).SelectMany(l => l.Plantings.Select(p => (l, p)))
        .FirstOrDefault(x => string.Equals(x.p.Id, plantingId, StringComparison.OrdinalIgnoreCase));
    if (found.p == null) return NotFound($"planting {plantingId}");
    var tz = farm.Psgs.Values.FirstOrDefault(p => p.Location == found.l)?.Tz ?? TimeZoneInfo.Utc;
    var today = Farm.LocalMidnightMs(TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, tz), tz);
    string At(double days) => DateTimeOffset.FromUnixTimeMilliseconds(today + (long)(days * 86400_000)).UtcDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
    return Results.Json(found.p.GrowthStages.Select(g => new
    {
        name = g.Name,
        time_start = At(g.StartDay),
        time_end = At(g.EndDay),
        active = Farm.NowMs >= today + (long)(g.StartDay * 86400_000) && Farm.NowMs < today + (long)(g.EndDay * 86400_000)
    }));
});

// ------------------------------------------------------------------ SOP rules and config

app.MapGet("/api/v1/PhenomenaStreamGroup/{psgId}/SopsInfo", (string psgId) =>
{
    if (!farm.Psgs.TryGetValue(psgId, out var psg)) return NotFound($"stream group {psgId}");
    return Results.Json(new
    {
        data = farm.SopsFor(psg.Def.Id).Select(s => new
        {
            name = s.Name,
            phenomena = s.Phenomena,
            psgs = s.Psgs.Count == 0 || s.Psgs.Contains("*") ? farm.Psgs.Keys.ToList() : s.Psgs,
            config = s.Config
        })
    });
});

JsonNode SopConfigFor(PsgRt psg)
{
    if (sopConfigs.TryGetValue(psg.Site.PlaceId, out var kept)) return kept;
    var today = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, psg.Tz).Date;
    return JsonSerializerJson(new
    {
        data = farm.Data.SopConfig.Select(c => new
        {
            name = c.Name,
            type = c.Type,
            module = c.Module,
            parameters = c.Parameters.Select(p => new
            {
                name = p.Name,
                editable = p.Editable,
                type = p.Type,
                locations = psg.Site.Locations.Select(l => new { name = l.SiteName, value = today.AddDays(p.DefaultOffsetDays).ToString("yyyy-MM-dd") })
            })
        })
    });
}
JsonNode JsonSerializerJson(object o) => System.Text.Json.JsonSerializer.SerializeToNode(o);

app.MapGet("/api/v1/PhenomenaStreamGroup/{psgId}/SopsConfig", (string psgId) =>
    farm.Psgs.TryGetValue(psgId, out var psg) ? Results.Json(SopConfigFor(psg)) : NotFound($"stream group {psgId}"));

app.MapPost("/api/v1/PhenomenaStreamGroup/{psgId}/SopsConfig", async (HttpContext ctx, string psgId) =>
{
    if (!farm.Psgs.TryGetValue(psgId, out var psg)) return NotFound($"stream group {psgId}");
    var body = await JsonNode.ParseAsync(ctx.Request.Body);
    if (body?["data"] is not JsonArray) return Results.BadRequest(new { code = "BadRequest", description = "expected {\"data\":[...]}" });
    sopConfigs[psg.Site.PlaceId] = body;
    Console.WriteLine($"SOP config kept for site {psg.Site.PlaceId}: {body.ToJsonString()}");
    return Results.Ok();
});

// ------------------------------------------------------------------ 15-day hourly forecast

app.MapGet("/api/v1/weather/forecast/hourly/15day", (HttpContext ctx) =>
{
    var geo = (Q(ctx, "geocode") ?? "0,0").Split(',');
    var psg = farm.NearestPsg(double.Parse(geo[0], CultureInfo.InvariantCulture), double.Parse(geo.ElementAtOrDefault(1) ?? "0", CultureInfo.InvariantCulture));
    if (psg == null) return NotFound("no location");
    var us = Q(ctx, "units") == "e";
    double? V(string id, long h) => psg.Stream(id) is { } s ? farm.Value(s, h, true) : null;
    int? I(double? x) => x == null ? null : (int)Math.Round(x.Value);
    var f = new Dictionary<string, List<object>>();
    void Add(string key, object v) { if (!f.TryGetValue(key, out var l)) f[key] = l = new List<object>(); l.Add(v); }
    for (var h = Farm.NowHour; h < Farm.NowHour + 360; h++)
    {
        var local = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UnixEpoch.AddHours(h), psg.Tz);
        double? t = V(Farm.AirTemperature, h), rh = V(Farm.RelativeHumidity, h), rain = V(Farm.Rain, h) ?? 0, wind = V(Farm.WindSpeed, h), gust = V(Farm.WindGust, h), dir = V(Farm.WindDirection, h), p = V(Farm.Pressure, h) ?? 1013;
        double? chance = V(Farm.RainProbability, h);
        var dew = t == null || rh == null ? (double?)null : 243.04 * (Math.Log(rh.Value / 100) + 17.625 * t.Value / (243.04 + t.Value)) / (17.625 - Math.Log(rh.Value / 100) - 17.625 * t.Value / (243.04 + t.Value));
        var day = local.Hour is >= 6 and < 19;
        var cloud = (int)Math.Clamp(((rh ?? 50) - 30) * 1.4 + (rain > 0 ? 30 : 0), 0, 100);
        var (icon, phrase) = rain > 2 ? (12, "Rain") : rain > 0 ? (11, "Showers") : cloud > 70 ? (26, "Cloudy") : cloud > 35 ? (day ? 30 : 29, "Partly Cloudy") : (day ? 32 : 31, day ? "Sunny" : "Clear");
        var uv = day ? (int)Math.Round(Math.Max(0, 10 * Math.Sin(Math.PI * (local.Hour - 6) / 13)) * (1 - cloud / 150.0)) : 0;
        double Temp(double? x) => us ? x.Value * 1.8 + 32 : x.Value;
        double Speed(double? x) => us ? x.Value / 1.609344 : x.Value;
        var rain24 = Enumerable.Range(0, 24).Sum(i => V(Farm.Rain, h + i) ?? 0);
        Add("validTimeUtc", (int)(h * 3600));
        Add("expirationTimeUtc", (int)(Farm.NowHour * 3600 + 3600));
        Add("dayOfWeek", local.DayOfWeek.ToString());
        Add("dayOrNight", day ? "D" : "N");
        Add("temperature", t == null ? null : I(Temp(t)));
        Add("temperatureDewPoint", dew == null ? null : I(Temp(dew)));
        Add("temperatureFeelsLike", t == null ? null : I(Temp(t - (wind ?? 0) / 15)));
        Add("temperatureHeatIndex", t == null ? null : I(Temp(t)));
        Add("temperatureWindChill", t == null ? null : I(Temp(t - (wind ?? 0) / 10)));
        Add("relativeHumidity", I(rh));
        Add("qpf", Math.Round(us ? rain.Value / 25.4 : rain.Value, us ? 2 : 1));
        Add("qpfSnow", 0.0);
        Add("precip24Hour", Math.Round(us ? rain24 / 25.4 : rain24, us ? 2 : 1));
        Add("precipChance", I(chance));
        Add("precipType", "rain");
        Add("pressureMeanSeaLevel", Math.Round(us ? p.Value * 0.0295299830714 : p.Value, 2));
        Add("windSpeed", wind == null ? null : I(Speed(wind)));
        Add("windGust", gust == null ? null : I(Speed(gust)));
        Add("windDirection", I(dir));
        Add("windDirectionCardinal", Farm.Compass(dir));
        Add("cloudCover", cloud);
        Add("iconCode", icon);
        Add("iconCodeExtend", icon * 100);
        Add("wxPhraseLong", phrase);
        Add("wxPhraseShort", phrase);
        Add("wxSeverity", rain > 10 ? 2 : 0);
        Add("uvIndex", uv);
        Add("uvDescription", uv < 3 ? "Low" : uv < 6 ? "Moderate" : uv < 8 ? "High" : "Very High");
        Add("visibility", Math.Round((rain > 0 ? 6.0 : 15.0) / (us ? 1.609344 : 1), 1));
    }
    return Results.Json(f);
});

// ------------------------------------------------------------------ sign-in (plain stand-in of the Auth0 endpoints; any user may sign in)

string BaseUrl(HttpContext ctx) => $"{ctx.Request.Scheme}://{ctx.Request.Host}{ctx.Request.PathBase}";

app.MapGet("/.well-known/openid-configuration", (HttpContext ctx) =>
{
    // The issuer here is the request's own base URL with no trailing slash. Auth0 tenant issuers
    // end in a slash, so a client that compares the iss claim exactly sees different values.
    var b = BaseUrl(ctx);
    return Results.Json(new
    {
        issuer = b,
        authorization_endpoint = b + "/authorize",
        token_endpoint = b + "/oauth/token",
        userinfo_endpoint = b + "/userinfo",
        jwks_uri = b + "/.well-known/jwks.json",
        end_session_endpoint = b + "/v2/logout",
        response_types_supported = new[] { "code" },
        response_modes_supported = new[] { "query" },
        grant_types_supported = new[] { "authorization_code", "refresh_token" },
        subject_types_supported = new[] { "public" },
        id_token_signing_alg_values_supported = new[] { "RS256" },
        scopes_supported = new[] { "openid", "profile", "email", "offline_access" },
        code_challenge_methods_supported = new[] { "S256", "plain" },
        token_endpoint_auth_methods_supported = new[] { "none", "client_secret_post" },
        claims_supported = new[] { "sub", "iss", "aud", "exp", "iat", "nonce", "name", "nickname", "email" }
    });
});

app.MapGet("/.well-known/jwks.json", () => Results.Json(auth.Jwks()));

app.MapGet("/authorize", (HttpContext ctx) =>
{
    var redirect = Q(ctx, "redirect_uri");
    // Any non-empty client_id and any redirect_uri are accepted here. Auth0 rejects an unknown
    // client_id and only redirects to the callback URLs registered for that application.
    if (redirect == null || Q(ctx, "client_id") == null) return Results.BadRequest(new { error = "invalid_request", error_description = "redirect_uri and client_id are required" });
    if ((Q(ctx, "response_type") ?? "code") != "code") return Results.Redirect(SignIn.AddQuery(redirect, ("error", "unsupported_response_type"), ("state", Q(ctx, "state"))));
    // No login page or password is shown; the user is taken from login_hint, user or username,
    // else the data file's default user. Auth0 makes the user authenticate before it issues a
    // code.
    var user = Q(ctx, "login_hint") ?? Q(ctx, "user") ?? Q(ctx, "username") ?? farm.Data.DefaultUser;
    var code = auth.NewCode(new AuthCode(Q(ctx, "client_id"), redirect, user, Q(ctx, "nonce"), Q(ctx, "code_challenge"), Q(ctx, "code_challenge_method") ?? "plain", Q(ctx, "scope") ?? "openid", Q(ctx, "audience")));
    Console.WriteLine($"sign-in: {user} for client {Q(ctx, "client_id")}");
    return Results.Redirect(SignIn.AddQuery(redirect, ("code", code), ("state", Q(ctx, "state"))));
});

app.MapPost("/oauth/token", async (HttpContext ctx) =>
{
    var p = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    if (ctx.Request.HasFormContentType)
        foreach (var (k, v) in await ctx.Request.ReadFormAsync()) p[k] = v.ToString();
    else if (await JsonNode.ParseAsync(ctx.Request.Body) is JsonObject o)
        foreach (var (k, v) in o) p[k] = v?.ToString();
    // client_id may also come as basic auth
    var basic = ctx.Request.Headers.Authorization.ToString();
    if (!p.ContainsKey("client_id") && basic.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
        p["client_id"] = Uri.UnescapeDataString(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(basic[6..].Trim())).Split(':')[0]);
    var (status, body) = auth.Token(p, BaseUrl(ctx));
    return Results.Json(body, new System.Text.Json.JsonSerializerOptions(System.Text.Json.JsonSerializerDefaults.Web) { DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull }, statusCode: status);
});

app.MapMethods("/userinfo", new[] { "GET", "POST" }, (HttpContext ctx) =>
{
    var header = ctx.Request.Headers.Authorization.ToString();
    var claims = auth.Validate(header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : null);
    if (claims == null) return Results.Json(new { error = "invalid_token" }, statusCode: 401);
    var sub = claims["sub"]!.GetValue<string>();
    return Results.Json(new { sub, name = sub, nickname = sub.Split('@')[0], email = sub.Contains('@') ? sub : null });
});

IResult Logout(HttpContext ctx)
{
    // The return URL is followed whatever it is. Auth0 only redirects to URLs on the tenant's or
    // application's allowed logout list and shows an error for any other.
    var back = Q(ctx, "returnTo") ?? Q(ctx, "post_logout_redirect_uri");
    Console.WriteLine("sign-out" + (back != null ? " -> " + back : ""));
    return back != null ? Results.Redirect(SignIn.AddQuery(back, ("state", Q(ctx, "state")))) : Results.Text("Signed out.");
}
app.MapGet("/v2/logout", Logout);
app.MapGet("/oidc/logout", Logout);

app.Run();
