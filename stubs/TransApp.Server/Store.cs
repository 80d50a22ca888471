// Stand-in for the servers' databases: the in-memory store of the registration server and the
// transport server, loaded from seed.json (and labels.json) at start and changed by the requests.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace TransApp.Server
{
    public class Session
    {
        public JsonObject User { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime Expires { get; set; }
    }

    /// <summary>On-duty state of one driver: the entity worked and the stop being processed.</summary>
    public class Duty
    {
        public JsonObject Entity { get; set; }
        public string ActiveDriver { get; set; }
        public string CurrentStopId { get; set; }
    }

    public class Store
    {
        public static readonly JsonNodeOptions NodeOptions = new JsonNodeOptions { PropertyNameCaseInsensitive = true };

        public JsonObject Seed { get; }
        public JsonObject Labels { get; }
        public int TokenLifetimeSeconds { get; }
        public readonly Dictionary<string, Session> Sessions = new();
        public readonly Dictionary<string, Duty> Duties = new();
        public readonly List<JsonObject> Attachments = new();
        public readonly List<JsonObject> Activities = new();
        public readonly List<JsonObject> Events = new();
        /// <summary>The devices' auto geo points, each with its load or trip (entityID).</summary>
        public readonly List<JsonObject> Positions = new();
        public readonly List<JsonObject> Devices = new();
        public readonly Dictionary<string, byte[]> Pictures = new();
        public readonly Dictionary<string, string> Otps = new();
        public int NextId = 1;

        public Store(string folder, int tokenLifetimeSeconds)
        {
            // The seed stands where it stood on its own day (SeedDay): each date moves by the whole days from that day to today.
            var seed = File.ReadAllText(Path.Combine(folder, "seed.json"));
            var days = (DateTime.Today - Day((string)JsonNode.Parse(seed)["SeedDay"])).Days;
            seed = System.Text.RegularExpressions.Regex.Replace(seed, @"""(\d{4}-\d\d-\d\d)T", m => "\"" + Day(m.Groups[1].Value).AddDays(days).ToString("yyyy-MM-dd") + "T");
            Seed = (JsonObject)JsonNode.Parse(seed, NodeOptions);
            Labels = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "labels.json")));
            TokenLifetimeSeconds = tokenLifetimeSeconds;
        }

        static DateTime Day(string text) => DateTime.ParseExact(text, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

        public IEnumerable<JsonObject> List(string name) => Seed[name].AsArray().Select(n => n.AsObject());

        public JsonObject Customer(string code) =>
            List("Customers").FirstOrDefault(c => string.Equals((string)c["Code"], code?.Trim(), StringComparison.OrdinalIgnoreCase));

        public JsonObject UserByName(string name) =>
            List("Users").FirstOrDefault(u => string.Equals((string)u["UserName"], name?.Trim(), StringComparison.OrdinalIgnoreCase));

        public JsonObject UserByCode(string code) => List("Users").FirstOrDefault(u => (string)u["EntityCode"] == code);

        public IEnumerable<JsonObject> Entities => List("Entities");

        public JsonObject Entity(string id) =>
            Entities.FirstOrDefault(e => !string.IsNullOrEmpty(id) && ((string)e["LoadID"] == id || (string)e["TripID"] == id));

        public static string Id(JsonObject entity) =>
            (string)entity["EntityType"] == "Trip" ? (string)entity["TripID"] : (string)entity["LoadID"];

        public IEnumerable<(JsonObject Entity, JsonObject Stop)> Stops =>
            Entities.SelectMany(e => e["Stops"].AsArray().Select(s => (e, s.AsObject())));

        public (JsonObject Entity, JsonObject Stop) Stop(string stopId) => Stops.FirstOrDefault(x => (string)x.Stop["StopID"] == stopId);

        public Session Issue(JsonObject user)
        {
            var session = new Session
            {
                User = user,
                AccessToken = Guid.NewGuid().ToString("N"),
                RefreshToken = Guid.NewGuid().ToString("N"),
                Expires = DateTime.UtcNow.AddSeconds(TokenLifetimeSeconds)
            };
            Sessions[session.AccessToken] = session;
            return session;
        }

        public Session ByAccessToken(string token) =>
            token != null && Sessions.TryGetValue(token, out var s) && s.Expires > DateTime.UtcNow ? s : null;

        public Session ByRefreshToken(string token) => Sessions.Values.FirstOrDefault(s => token != null && s.RefreshToken == token);

        public static JsonNode Copy(JsonNode node) => node == null ? null : JsonNode.Parse(node.ToJsonString(), NodeOptions);

        public static JsonArray Array(IEnumerable<JsonNode> items) => new JsonArray(items.Select(Copy).ToArray());
    }

    public static class Json
    {
        /// <summary>Reads the request body as JSON (names case-insensitive); an empty body gives an empty object.</summary>
        public static async Task<JsonObject> Body(HttpRequest request)
        {
            using var reader = new StreamReader(request.Body);
            var text = await reader.ReadToEndAsync();
            if (string.IsNullOrWhiteSpace(text))
            {
                return new JsonObject(Store.NodeOptions);
            }
            var node = JsonNode.Parse(text, Store.NodeOptions);
            return node as JsonObject ?? new JsonObject(Store.NodeOptions) { ["items"] = node };
        }

        public static string Str(this JsonObject o, string name) => o?[name] switch
        {
            null => null,
            JsonValue v when v.TryGetValue(out string s) => s,
            var n => n.ToJsonString()
        };

        public static bool Bool(this JsonObject o, string name) =>
            o?[name] is JsonValue v && (v.TryGetValue(out bool b) ? b : string.Equals(v.ToString(), "true", StringComparison.OrdinalIgnoreCase));

        static readonly string[] AppDates = { "dd/MM/yyyy'T'HH:mm", "dd/MM/yyyy'T'HH:mm:ss" };

        /// <summary>A date as the app sends it: Utils.SendStandardDateTime's day-first "dd/MM/yyyyTHH:mm", or ISO 8601.</summary>
        public static DateTime? Date(string text) =>
            DateTime.TryParseExact(text, AppDates, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var d)
            || DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out d) ? d : null;

        /// <summary>The date as the sortable ISO text the server answers with, or null.</summary>
        public static string Iso(string text) => Date(text)?.ToString("s");

        public static IResult Ok(JsonNode node) => Results.Text(node?.ToJsonString() ?? "null", "application/json");
    }
}
