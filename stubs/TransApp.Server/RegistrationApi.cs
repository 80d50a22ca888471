// Stand-in for the registration server at BrariNor.Xamarin.Core.Constants.BASE_URL: registration by
// customer key, CPS time stamp and language packs.
using System.Text.Json.Nodes;

namespace TransApp.Server
{
    public static class RegistrationApi
    {
        public static string Root(HttpRequest request) => $"{request.Scheme}://{request.Host}/";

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
