// Stand-in for the app's backend and the video service it calls: every call the app makes,
// answered from accounts, orders and progress kept in memory, starting from seed.json. Each
// answer is HTTP 200 with the app's envelope; a refused request has success false and a message.
using System.Text.Json.Nodes;

namespace CalvaNor.ApiServer;

public static partial class Server
{
    /// <summary>Builds the server; "--urls" binds it, "--video-token" sets the video service's token.</summary>
    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateSlimBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Logging.AddFilter("CalvaNor", LogLevel.Information);
        builder.Services.AddSingleton(services => new Store(
            JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")))!.AsObject(),
            services.GetRequiredService<ILoggerFactory>().CreateLogger("CalvaNor.ApiServer")));
        var app = builder.Build();
        var store = app.Services.GetRequiredService<Store>();
        app.Use((context, next) =>
        {
            lock (store.Requests)
                store.Requests.Add(context.Request.Path.Value!.TrimStart('/'));
            return next(context);
        });
        app.MapAccounts(store);
        app.MapHome(store);
        app.MapAssessment(store);
        app.MapCatalog(store);
        app.MapCart(store);
        app.MapOrders(store);
        app.MapSubscription(store);
        app.MapProgress(store);
        app.MapVideos(store, app.Configuration["video-token"]);
        return app;
    }

    internal static IResult Ok(object? data, string? message = null) =>
        Results.Json(new { success = true, message, data });

    internal static IResult Refuse(string message) =>
        Results.Json(new { success = false, message, Status = message, data = new { message } });

    internal static async Task<JsonObject> Body(HttpRequest request) =>
        (await JsonNode.ParseAsync(request.Body))?.AsObject() ?? [];
}
