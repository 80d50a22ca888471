// Stand-in for the registration server at BrariNor.Xamarin.Core.Constants.BASE_URL: registration by
// customer key, CPS time stamp and language packs; also the push hub (device registration and the
// received/read times of push messages), which sits at the same base address.
using System.Text.Json.Nodes;

namespace TransApp.Server
{
    public static class RegistrationApi
    {
        public static string Root(HttpRequest request) => $"{request.Scheme}://{request.Host}/";

        /// <summary>Keeps the time the app reports (Unix milliseconds) on the pushed message, and prints it.</summary>
        static async Task<IResult> Stamp(HttpRequest request, Store store, string messageId, string field)
        {
            var body = await Json.Body(request);
            var note = store.List("Notifications").FirstOrDefault(n => n["id"].ToString() == messageId);
            if (note == null)
            {
                return Results.Json(new { Success = false, Message = "Unknown message" }, statusCode: 404);
            }
            note[field] = DateTimeOffset.FromUnixTimeMilliseconds((long)body["time"]).UtcDateTime.ToString("s");
            Console.WriteLine($"Push message {messageId} {field} {note[field]}");
            if (field == "readAt")
            {
                note["readStatus"] = true;
            }
            return Results.Json(new { Success = true, Message = "Saved" });
        }

        public static void Map(WebApplication app)
        {
            app.MapPost("/registration", async (HttpRequest request, Store store) =>
            {
                var body = await Json.Body(request);
                var customer = store.Customer(body.Str("CustomerKey"));
                if (customer == null)
                {
                    return Results.Json(new { Success = false, Message = "The customer key is not valid.", HttpStatusCode = 404 }, statusCode: 404);
                }
                var answer = (JsonObject)Store.Copy(customer);
                answer["Success"] = true;
                answer["Message"] = "Registered";
                answer["HttpStatusCode"] = 200;
                answer["BaseURI"] = Root(request) + "api/";
                var auth = answer["AuthConfiguration"].AsObject();
                if (auth.Bool("Enabled"))
                {
                    auth["AuthorityBase"] = Root(request) + "idp/";
                    auth["SingleLogoutUrl"] = Root(request) + "idp/logout";
                }
                // Links in the seed that start with "/" are pages of this server.
                foreach (var link in answer["Langs"].AsObject().Concat(answer["GenericConfigurations"].AsObject())
                    .Concat(answer["WorkflowConfigurations"]["WebviewPages"].AsArray().SelectMany(p => p.AsObject())).ToList())
                {
                    if (link.Value is JsonValue v && v.TryGetValue(out string text) && text.StartsWith('/'))
                    {
                        link.Value.Parent[link.Key] = Root(request) + text.TrimStart('/');
                    }
                }
                answer["FeatureConfigurations"] = new JsonArray();
                answer["AppConfigurations"] = new JsonArray();
                answer["ScreenConfigurations"] = new JsonArray();
                answer["AnalyticsConfigurations"] = new JsonObject();
                return Json.Ok(answer);
            });

            app.MapPost("/cpstime", async (HttpRequest request, Store store) =>
            {
                var body = await Json.Body(request);
                var customer = store.Customer(body.Str("CustomerCode"));
                return customer == null
                    ? Results.Json(new { Success = false, Message = "The customer key is not valid." }, statusCode: 404)
                    : Json.Ok(new JsonObject { ["LastUpdatedTime"] = customer["Updated"]?.DeepClone() });
            });

            app.MapPost("/notifications/register", async (HttpRequest request, Store store) =>
            {
                var body = await Json.Body(request);
                if (store.Customer(body.Str("customerKey")) == null || store.UserByName(body.Str("username")) == null || string.IsNullOrEmpty(body.Str("token")))
                {
                    return Results.Json(new { Success = false, Message = "Unknown customer or user, or no token." }, statusCode: 400);
                }
                store.Devices.RemoveAll(d => d.Str("deviceId") == body.Str("deviceId"));
                store.Devices.Add(body);
                Console.WriteLine($"Device registered for {body.Str("username")}: {body.Str("token")} ({body.Str("tokenProvider")})");
                return Results.Json(new { Success = true, Message = "Registered" });
            });

            app.MapPost("/notification/pnreceived/{messageId}", (string messageId, HttpRequest request, Store store) => Stamp(request, store, messageId, "deliveredAt"));
            app.MapPost("/notification/pnread/{messageId}", (string messageId, HttpRequest request, Store store) => Stamp(request, store, messageId, "readAt"));

            app.MapPost("/notification/setting", async (HttpRequest request, Store store) =>
            {
                var body = await Json.Body(request);
                var user = store.UserByName(body.Str("username"));
                if (user == null)
                {
                    return Results.Json(new { Success = false, Message = "Unknown user" }, statusCode: 404);
                }
                user["Topics"] = Store.Copy(body["topics"]);
                return Results.Json(new { Success = true, Message = "Saved" });
            });

            app.MapGet("/pages/{name}", (string name) =>
                Results.Content($"<html><body><h1>{System.Net.WebUtility.HtmlEncode(name)}</h1></body></html>", "text/html"));

            app.MapGet("/langpack/{langId}", (string langId, Store store) =>
            {
                // A pack is kept per language ("en"); "en-US" and "en_GB" get the "en" pack.
                var language = langId.Split('-', '_')[0].ToLowerInvariant();
                if (store.Labels[language] is not JsonObject labels)
                {
                    return Results.Json(new { Success = false, Message = "No language pack for " + langId }, statusCode: 404);
                }
                var list = new JsonArray(labels.Select(l => (JsonNode)new JsonObject { ["Name"] = l.Key, ["Value"] = l.Value?.DeepClone() }).ToArray());
                return Json.Ok(new JsonObject { ["Id"] = langId, ["AppLabels"] = list });
            });
        }
    }
}
