// Part of the API stand-in: the explore tab's articles by health concern, and the video service
// (under /video): a user's videos page by page, a folder's videos and one video, only for a
// request that carries the bearer token the server was started with.
using System.Text.Json.Nodes;

namespace CalvaNor.ApiServer;

static class Videos
{
    const int PerPage = 3;
    const string User = "/users/calvanor";

    public static void MapVideos(this WebApplication app, Store store, string? token)
    {
        app.MapGet("/getArticlesbyConcern", (string? concern) => Results.Json(new
        {
            success = true,
            articles = store.Seed["articles"]!.AsArray().Select(a => a!.AsObject())
                .Where(a => concern == null || string.Equals((string?)a["concern"], concern, StringComparison.OrdinalIgnoreCase))
                .Select(Home.Article)
        }));

        var videos = app.MapGroup("/video").AddEndpointFilter(async (context, next) =>
            context.HttpContext.Request.Headers.Authorization == "Bearer " + token ? await next(context) : Results.Unauthorized());

        videos.MapGet(User + "/videos", (int? page) => Page(store, All(store), User + "/videos", page ?? 1));

        videos.MapGet(User + "/projects/{folder}/videos", (string folder) =>
        {
            var inFolder = All(store).Where(v => (string?)v["folder"] == folder).ToList();
            return inFolder.Count == 0 ? Results.NotFound() : Page(store, inFolder, $"{User}/projects/{folder}/videos", 1, inFolder.Count);
        });

        videos.MapGet("/videos/{id}", (string id) =>
            All(store).FirstOrDefault(v => (string?)v["id"] == id) is { } video ? Results.Json(Video(video)) : Results.NotFound());
    }

    static List<JsonObject> All(Store store) => store.Seed["videos"]!.AsArray().Select(v => v!.AsObject()).ToList();

    static IResult Page(Store store, List<JsonObject> videos, string path, int page, int perPage = PerPage)
    {
        int last = Math.Max(1, (videos.Count + perPage - 1) / perPage);
        return Results.Json(new
        {
            success = true,
            total = videos.Count,
            page,
            per_page = perPage,
            paging = new
            {
                next = page < last ? $"{path}?page={page + 1}" : null,
                previous = page > 1 ? $"{path}?page={page - 1}" : null,
                first = $"{path}?page=1",
                last = $"{path}?page={last}"
            },
            data = videos.Skip((page - 1) * perPage).Take(perPage).Select(Video)
        });
    }

    static object Video(JsonObject video) => new
    {
        success = true,
        uri = "/videos/" + video["id"],
        name = (string?)video["name"],
        description = (string?)video["description"],
        link = Home.Player(video),
        duration = (int)video["duration"]!,
        player_embed_url = Home.Player(video),
        pictures = new { base_link = Home.Picture(video) }
    };
}
