// Stand-in, on loopback, for the two services that Dradavex.Framework.Api calls and that can't
// be reached here: the Kadaster BAG address API (GET /lvbag/individuelebevragingen/v2/adressen)
// and the notification service (POST /v1/notification). Written from what the library sends and
// reads. Start options: --port (5080), --apikey (stub-kadaster-key), --token (stub-token).
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.WebHost.UseUrls("http://127.0.0.1:" + (builder.Configuration["port"] ?? "5080"));
var app = builder.Build();
string apiKey = app.Configuration["apikey"] ?? "stub-kadaster-key";
string token = app.Configuration["token"] ?? "stub-token";
var adressen = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "adressen.json")))!["adressen"]!.AsArray();
var notifications = new List<JsonNode>();

// Only postcode and huisnummer are read here, by exact match, and any other query parameters are
// ignored; the Kadaster address API also accepts filters such as huisletter and
// huisnummertoevoeging.
app.MapGet("/lvbag/individuelebevragingen/v2/adressen", (HttpRequest request, string? postcode, string? huisnummer) =>
{
    if (request.Headers["X-Api-Key"] != apiKey) return Results.StatusCode(401);
    if (postcode == null || !Regex.IsMatch(postcode, "^[0-9]{4}[A-Z]{2}$") || !int.TryParse(huisnummer, out int nummer))
        return Results.StatusCode(400);

    string self = $"{request.Scheme}://{request.Host}{request.Path}";
    string api = self[..^"adressen".Length];
    var found = new JsonArray();
    foreach (var adres in adressen.Where(a => (string?)a!["postcode"] == postcode && (int)a!["huisnummer"]! == nummer))
    {
        var entry = adres!.DeepClone();
        var panden = new JsonArray();
        foreach (var pand in adres["pandIdentificaties"]!.AsArray())
            panden.Add(Link(api + "panden/" + pand));
        entry["_links"] = new JsonObject
        {
            ["self"] = Link(self + "/" + adres["nummeraanduidingIdentificatie"]),
            ["openbareRuimte"] = Link(api + "openbareruimten/" + adres["openbareRuimteIdentificatie"]),
            ["nummeraanduiding"] = Link(api + "nummeraanduidingen/" + adres["nummeraanduidingIdentificatie"]),
            ["woonplaats"] = Link(api + "woonplaatsen/" + adres["woonplaatsIdentificatie"]),
            ["adresseerbaarObject"] = Link(api + "adresseerbareobjecten/" + adres["adresseerbaarObjectIdentificatie"]),
            ["panden"] = panden
        };
        found.Add(entry);
    }
    return Results.Json(new JsonObject
    {
        ["_links"] = new JsonObject { ["self"] = Link(self + request.QueryString) },
        ["_embedded"] = new JsonObject { ["adressen"] = found }
    });
});

app.MapPost("/v1/notification", async (HttpRequest request) =>
{
    if (request.Headers.Authorization != "Bearer " + token) return Results.StatusCode(401);
    var notification = (await JsonNode.ParseAsync(request.Body))!;
    lock (notifications)
    {
        notification["Id"] = notifications.Count + 1;
        notifications.Add(notification);
    }
    Console.WriteLine("notification " + notification.ToJsonString());
    return Results.Json(notification);
});

app.Run();

static JsonObject Link(string href) => new JsonObject { ["href"] = href };
