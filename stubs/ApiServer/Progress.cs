// Part of the API stand-in: the packs a subscriber takes each day (morning, afternoon, night, from
// the pills of the standing order), the month's progress, reminders, streak rewards, and moving
// the next order's date.
using System.Globalization;
using System.Text.Json.Nodes;

namespace CalvaNor.ApiServer;

static class Progress
{
    static readonly string[] Slots = ["AM", "PM", "NIGHT"];

    /// <summary>How many pills of the pack each slot holds.</summary>
    static Dictionary<string, int> Distribution(Store store, JsonObject customer) =>
        Slots.ToDictionary(s => s, s => Cart.Lines(customer).Where(l => ((string?)Catalog.Product(store, l.Key)["slot"] ?? "AM") == s).Sum(l => (int)l.Value!["qty"]!));

    static JsonObject Logged(JsonObject customer) => (customer["progress"] ??= new JsonObject()).AsObject();

    static bool Taken(JsonObject customer, DateTime day, string slot) =>
        Logged(customer)[Orders.Iso(day)]?.AsArray().Any(s => (string?)s == slot) == true;

    static double Percent(Store store, JsonObject customer, DateTime day)
    {
        var due = Distribution(store, customer).Where(d => d.Value > 0).Select(d => d.Key).ToList();
        return due.Count == 0 ? 0 : Math.Round(100.0 * due.Count(s => Taken(customer, day, s)) / due.Count, 2);
    }

    static DateTime Start(JsonObject customer) => DateTime.Parse((string)customer["subscription_date"]!, CultureInfo.InvariantCulture);

    public static void MapProgress(this WebApplication app, Store store)
    {
        app.MapGet("/GetPackDetails", (string? c_id, string? dt) =>
        {
            var customer = Orders.Subscriber(store, c_id);
            if (customer == null)
                return Server.Refuse("No pack found");
            if (!DateTime.TryParseExact(dt, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
                return Server.Refuse("Please choose a valid date.");
            var due = Distribution(store, customer);
            return Results.Json(new
            {
                success = true,
                PillProgress = new { AM_PROGRESS = Taken(customer, day, "AM") ? 1 : 0, PM_PROGRESS = Taken(customer, day, "PM") ? 1 : 0, NIGHT_PROGRESS = Taken(customer, day, "NIGHT") ? 1 : 0 },
                PillDistribution = new { AM_DISTRIBUTION = due["AM"], PM_DISTRIBUTION = due["PM"], NIGHT_DISTRIBUTION = due["NIGHT"] }
            });
        });

        app.MapGet("/GetMonthlyProgress", (string? c_id) =>
        {
            var customer = Orders.Subscriber(store, c_id);
            if (customer == null)
                return Server.Refuse("Customer not found");
            return Results.Json(new
            {
                success = true,
                data = Logged(customer).Select(d => DateTime.Parse(d.Key, CultureInfo.InvariantCulture)).OrderBy(d => d)
                    .Select(d => new { progress_date = Orders.Iso(d), progress_percent = Percent(store, customer, d) }),
                isFirstPackageShipped = customer["orders"]?.AsArray().Any(o => (string?)o!["status"] is "shipped" or "delivered") == true,
                prog_start_date = (string?)customer["subscription_date"]
            });
        });

        app.MapGet("/getReminderTime", (string? c_id) =>
        {
            var customer = store.Customer(c_id);
            if (customer == null)
                return Server.Refuse("Customer not found");
            var reminders = customer["reminders"]?.AsObject();
            return Server.Ok(new
            {
                c_id,
                am = (string?)reminders?["am"],
                pm = (string?)reminders?["pm"],
                night = (string?)reminders?["night"],
                am_turned_off = reminders?["am"] == null,
                pm_turned_off = reminders?["pm"] == null,
                night_turned_off = reminders?["night"] == null
            });
        });

        app.MapPost("/submitPackProgress", async (HttpRequest request) =>
        {
            var body = await Server.Body(request);
            var customer = Orders.Subscriber(store, (string?)body["c_id"]);
            var slot = ((string?)body["pack"])?.ToUpperInvariant() is "AM" or "PM" ? ((string)body["pack"]!).ToUpperInvariant() : "NIGHT";
            if (customer == null)
                return Server.Refuse("Customer not found");
            if (!DateTime.TryParseExact((string?)body["dt"], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day)
                || day > DateTime.Today || day < Start(customer))
                return Server.Refuse("Progress can only be logged from your first pack until today.");
            if (Distribution(store, customer)[slot] == 0)
                return Server.Refuse("Your pack has no pills for that time of day.");
            var date = Orders.Iso(day);
            var taken = (Logged(customer)[date] ??= new JsonArray()).AsArray();
            bool wasComplete = Percent(store, customer, day) >= 100;
            if (!taken.Any(s => (string?)s == slot))
                taken.Add(slot);

            int streak = 0;
            while (Percent(store, customer, day.AddDays(-streak)) >= 100)
                streak++;
            var reward = wasComplete ? null : streak switch { 14 => ("B", 5m), 28 => ("D", 10m), _ => ((string, decimal)?)null };
            if (reward is var (group, amount))
                ((customer["credits"] ??= new JsonArray()).AsArray()).Add(new JsonObject { ["amount"] = amount, ["earned"] = date, ["reason"] = $"{streak}-day streak" });
            return Server.Ok(new
            {
                message = "Progress saved",
                DisplayMessage = reward == null ? "" : $"You took your vitamins {streak} days in a row.",
                Milestone_Achieved = reward == null ? 0 : 1,
                Day_number = streak,
                Title = reward == null ? "" : $"{streak} days in a row!",
                Progress_subgroup = reward?.Item1 ?? ""
            }, "Progress saved");
        });

        app.MapPost("/postnextorderdate", async (HttpRequest request) =>
        {
            var body = await Server.Body(request);
            var customer = Orders.Subscriber(store, (string?)body["c_id"]);
            if (customer == null)
                return Server.Refuse("Customer not found");
            var latest = Orders.NextShip(customer).AddDays(Orders.PushDays);
            if (!DateTime.TryParseExact((string?)body["next_order_date"], "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                || date <= DateTime.Today || date > latest || date.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday)
                return Server.Refuse($"Please choose a weekday between tomorrow and {latest:MMMM d}.");
            customer["next_ship_date"] = Orders.Iso(date);
            var message = $"Your next order will ship on {date:MMMM d, yyyy}.";
            return Results.Json(new { success = true, Status = "Success", message, data = new { message, next_processed_date = Orders.Iso(date) } });
        });
    }
}
