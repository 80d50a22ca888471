// Stand-in for the transport server's sign-in and user endpoints (api/oauth/*, api/user/*) and for
// the identity provider of SSO customers (idp/token, idp/logout).
using System.Text.Json.Nodes;

namespace TransApp.Server
{
    public static class AuthApi
    {
        public static Session Session(HttpContext context) => (Session)context.Items["session"];

        static JsonObject Tokens(Session s, int lifetime) => new JsonObject
        {
            ["AccessToken"] = s.AccessToken,
            ["RefreshToken"] = s.RefreshToken,
            ["ExpiresIn"] = lifetime,
            ["TokenType"] = "Bearer"
        };

        /// <summary>Password check, or the exchange of a refresh token for a new pair (the old pair ends).</summary>
        static Session SignIn(Store store, string grant, string user, string password, string refreshToken)
        {
            if (string.Equals(grant, "refresh_token", StringComparison.OrdinalIgnoreCase))
            {
                var old = store.ByRefreshToken(refreshToken);
                if (old == null)
                {
                    return null;
                }
                store.Sessions.Remove(old.AccessToken);
                return store.Issue(old.User);
            }
            var found = store.UserByName(user);
            return found != null && (string)found["Password"] == password ? store.Issue(found) : null;
        }

        public static void Map(WebApplication app)
        {
            app.MapPost("/api/oauth/login", async (HttpRequest request, Store store) =>
            {
                var body = await Json.Body(request);
                var grant = body.Str("grantType") ?? "password";
                var session = SignIn(store, grant, body.Str("username"), body.Str("password"), body.Str("refreshToken"));
                if (session == null)
                {
                    var message = grant == "refresh_token" ? "Refresh Token Expired" : "Invalid Credentials";
                    return Results.Json(new { Message = message }, statusCode: 500);
                }
                return Json.Ok(Tokens(session, store.TokenLifetimeSeconds));
            });

            app.MapPost("/api/oauth/logout", (HttpContext context, Store store) =>
            {
                store.Sessions.Remove(Session(context).AccessToken);
                return Results.Ok();
            });

            app.MapPost("/api/user/getUserPersona", (HttpContext context, Store store) =>
            {
                var user = Session(context).User;
                var persona = new JsonObject
                {
                    ["userId"] = (string)user["UserName"],
                    ["UserType"] = (string)user["UserType"],
                    ["EntityCode"] = (string)user["EntityCode"],
                    ["DriverCode"] = (string)user["DriverCode"],
                    ["Name"] = (string)user["Name"],
                    ["CarrierDescription"] = (string)user["CarrierDescription"],
                    ["DivisionDescription"] = (string)user["DivisionDescription"],
                    ["ServerParameters"] = Store.Copy(store.Seed["ServerParameters"])
                };
                // A user's own switches (its ServerParameters in the seed) override the common ones.
                foreach (var parameter in user["ServerParameters"]?.AsObject() ?? new JsonObject())
                {
                    persona["ServerParameters"][parameter.Key] = Store.Copy(parameter.Value);
                }
                // Units and date codes (UserPreferencesHelper: MMDDYYYY, SLASH, COLON, SPACE; LoginViewModel: LB, MILES) from the store.
                foreach (var preference in store.Seed["UserPreferences"].AsObject())
                {
                    persona[preference.Key] = Store.Copy(preference.Value);
                }
                return Json.Ok(persona);
            });

            app.MapGet("/api/user/getUserProfile", (string userId, HttpContext context, Store store) =>
                Json.Ok(Profile(store.UserByName(userId) ?? store.UserByCode(userId) ?? Session(context).User)));

            app.MapPost("/api/user/updateUserProfile", async (HttpContext context) =>
            {
                var body = await Json.Body(context.Request);
                var user = Session(context).User;
                foreach (var (field, key) in ProfileFields)
                {
                    if (body[field] != null)
                    {
                        user[key] = body.Str(field);
                    }
                }
                return Json.Ok(true);
            });

            app.MapGet("/api/user/getUsers", (Store store) => Json.Ok(new JsonArray(store.List("Users").Select(u => (JsonNode)Profile(u)).ToArray())));

            app.MapPost("/idp/token", async (HttpRequest request, Store store) =>
            {
                var body = await Json.Body(request);
                var known = store.List("Customers").Any(c => c["AuthConfiguration"].AsObject().Bool("Enabled")
                    && (string)c["AuthConfiguration"]["ClientId"] == body.Str("ClientId"));
                var grant = body.Str("RefreshToken") != null ? "refresh_token" : "password";
                var session = known ? SignIn(store, grant, body.Str("Username"), body.Str("Password"), body.Str("RefreshToken")) : null;
                if (session == null)
                {
                    var message = !known ? "Unknown client" : grant == "refresh_token" ? "Refresh Token Expired" : "Invalid Credentials";
                    return Results.Json(new { Message = message }, statusCode: 401);
                }
                return Json.Ok(new JsonObject
                {
                    ["IdToken"] = session.AccessToken,
                    ["AccessToken"] = session.AccessToken,
                    ["RefreshToken"] = session.RefreshToken,
                    ["ExpiresIn"] = store.TokenLifetimeSeconds
                });
            });

            app.MapGet("/idp/logout", () => Results.Text("Signed out"));
        }

        static readonly (string Field, string Key)[] ProfileFields =
        {
            ("name", "Name"), ("email", "Email"), ("priTelPhn", "Phone"), ("tractorNumber", "TractorNumber"),
            ("tractorLicenseNumber", "TractorLicenseNumber"), ("dotIdn", "DotIdn")
        };

        static JsonObject Profile(JsonObject user)
        {
            var profile = new JsonObject { ["userId"] = (string)user["UserName"] };
            foreach (var (field, key) in ProfileFields)
            {
                profile[field] = (string)user[key];
            }
            return profile;
        }
    }
}
