// Stand-in for the registration server (root: registration, cpstime, langpack), the identity
// provider (idp/) and the transport server (api/) that the app reaches. Listens on 127.0.0.1:
//   dotnet run --project stubs/TransApp.Server -- --port 5080 [--token-lifetime 3600]
// (or --urls http://127.0.0.1:5080). Answers are built from the in-memory Store.
using TransApp.Server;

var port = Arg(args, "--port");
var lifetime = int.TryParse(Arg(args, "--token-lifetime"), out var seconds) ? seconds : 3600;
var builder = WebApplication.CreateBuilder(args);
if (port != null)
{
    builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
}
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var store = new Store(AppContext.BaseDirectory, lifetime);
builder.Services.AddSingleton(store);
var app = builder.Build();

var gate = new SemaphoreSlim(1);
app.Use(async (context, next) =>
{
    // "//" from a base address that ends in "/" joined with "/path" is one separator.
    context.Request.Path = new PathString(System.Text.RegularExpressions.Regex.Replace(context.Request.Path.Value ?? "/", "/{2,}", "/"));
    var path = context.Request.Path.Value ?? "";
    // One request at a time: every answer sees the store as the previous request left it.
    await gate.WaitAsync();
    try
    {
        if (path.StartsWith("/api/", StringComparison.OrdinalIgnoreCase) && !path.Equals("/api/oauth/login", StringComparison.OrdinalIgnoreCase))
        {
            var header = context.Request.Headers.Authorization.ToString();
            var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
            var session = store.ByAccessToken(token);
            if (session == null)
            {
                context.Response.StatusCode = 401;
                await context.Response.WriteAsJsonAsync(new { Message = "Unauthorized" });
                return;
            }
            context.Items["session"] = session;
        }
        await next();
    }
    finally
    {
        gate.Release();
    }
});
app.UseRouting();

RegistrationApi.Map(app);
AuthApi.Map(app);
DriverApi.Map(app.MapGroup("/api"));
StopApi.Map(app.MapGroup("/api"));
TenderApi.Map(app.MapGroup("/api"));
MiscApi.Map(app.MapGroup("/api"));

app.Run();

static string Arg(string[] args, string name)
{
    var i = Array.IndexOf(args, name);
    return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
}
