// Part of the API stand-in: the home feed of a customer, from the videos, articles and tips of
// the seed data, chosen by the customer's health concerns.
using System.Globalization;
using System.Text.Json.Nodes;

namespace CalvaNor.ApiServer;

static class Home
{
    public static void MapHome(this WebApplication app, Store store)
    {
        app.MapGet("/getHealthConcernsVideos", (string? c_id) =>
        {
            var customer = store.Customer(c_id);
            if (customer == null)
                return Server.Refuse("Customer not found");
            return Results.Json(new
            {
                success = true,
                videos = ForConcerns(store, customer, "videos").Select(HomeVideo),
                data = new { is_first_order = (customer["orders"]?.AsArray().Count ?? 0) <= 1 }
            });
        });

        app.MapGet("/getArticles", (string? c_id) =>
        {
            var customer = store.Customer(c_id);
            return customer == null
                ? Server.Refuse("Customer not found")
                : Results.Json(new { success = true, articles = ForConcerns(store, customer, "articles").Select(Article) });
        });

        app.MapGet("/getTipOfWeak", (string? c_id) =>
        {
            if (store.Customer(c_id) == null)
                return Server.Refuse("Customer not found");
            var tips = store.Seed["tips"]!.AsArray();
            return Server.Ok(tips[ISOWeek.GetWeekOfYear(DateTime.Today) % tips.Count]);
        });

        app.MapGet("/getuserDailyDosagevideo", (string? c_id) =>
        {
            var customer = store.Customer(c_id);
            if (customer == null)
                return Server.Refuse("Customer not found");
            var videos = ForConcerns(store, customer, "videos");
            var video = videos[DateTime.Today.DayOfYear % videos.Count];
            return Server.Ok(new
            {
                dosage_video_id = long.Parse((string)video["id"]!),
                title = (string?)video["name"],
                health_concern = (string?)video["concern"],
                dosage_video_duration = TimeSpan.FromSeconds((int)video["duration"]!).ToString(@"m\:ss"),
                dosage_video_url = Player(video),
                author_image = "author_" + video["author"],
                author_name = (string?)video["author"],
                video_image = Picture(video)
            });
        });
    }

    /// <summary>The seed items whose concern is one of the customer's; all of them when none is.</summary>
    public static List<JsonObject> ForConcerns(Store store, JsonObject customer, string list)
    {
        var all = store.Seed[list]!.AsArray().Select(i => i!.AsObject()).ToList();
        var concerns = customer["concerns"]?.AsArray().Select(c => (string?)c).ToList() ?? [];
        var mine = all.Where(i => concerns.Contains((string?)i["concern"])).ToList();
        return mine.Count > 0 ? mine : all;
    }

    public static string Player(JsonObject video) => "https://player.calvanor.example/video/" + video["id"];

    public static string Picture(JsonObject video) => "https://images.calvanor.example/video/" + video["id"] + ".jpg";

    static object HomeVideo(JsonObject video) => new
    {
        video_id = (string?)video["id"],
        title = (string?)video["name"],
        video_url = Player(video),
        image_url = Picture(video),
        minute_read = TimeSpan.FromSeconds((int)video["duration"]!).Minutes + " min",
        health_concern = (string?)video["concern"]
    };

    public static object Article(JsonObject article) => new
    {
        article_id = (string?)article["id"],
        title = (string?)article["title"],
        article_url = "https://articles.calvanor.example/" + article["id"],
        image_url = "https://images.calvanor.example/article/" + article["id"] + ".jpg",
        minute_read = article["minutes"] + " min read",
        health_concern = (string?)article["concern"]
    };
}
