// Part of the API stand-in: each subscriber's standing order (the cart once the account exists),
// its next ship date and autoship state, the order status, and the shop's catalogue.
using System.Globalization;
using System.Text.Json.Nodes;

namespace CalvaNor.ApiServer;

static class Orders
{
    public const int PushDays = 30;

    public static DateTime NextShip(JsonObject customer) => DateTime.Parse((string)customer["next_ship_date"]!, CultureInfo.InvariantCulture);

    public static string Iso(DateTime date) => date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

    /// <summary>Gives a subscriber of the seed data dates relative to today.</summary>
    public static void Settle(JsonObject customer)
    {
        if ((bool?)customer["has_standing_order"] != true || customer["next_ship_date"] != null)
            return;
        customer["next_ship_date"] = Iso(DateTime.Today.AddDays(10));
        customer["subscription_date"] = Iso(DateTime.Today.AddDays(-120));
    }

    public static JsonObject? Subscriber(Store store, string? id)
    {
        var customer = store.Customer(id);
        if (customer == null || (bool?)customer["has_standing_order"] != true)
            return null;
        Settle(customer);
        return customer;
    }

    public static void MapOrders(this WebApplication app, Store store)
    {
        app.MapGet("/getNextCurrentOrderStatus", (string? c_id) =>
        {
            var customer = Subscriber(store, c_id);
            if (customer == null)
                return Server.Refuse("No standing order found");
            var next = NextShip(customer);
            var shipped = customer["orders"]?.AsArray().LastOrDefault(o => (string?)o!["status"] == "shipped");
            return Server.Ok(new
            {
                autoship = (bool?)customer["autoship"] != false,
                order_status_text_bold = $"Your next pack ships {next:MMMM d}",
                order_status_caption = $"Changes allowed until {next.AddDays(-3):MMMM d}",
                last_order_tracking_url = (string?)shipped?["tracking_url"]
            });
        });

        app.MapGet("/getstandingorder", (string? c_id) =>
        {
            var customer = Subscriber(store, c_id);
            if (customer == null)
                return Server.Refuse("Customer not found");
            var next = NextShip(customer);
            var subtotal = Cart.Subtotal(store, customer);
            var discount = Math.Round(subtotal * ((int?)customer["one_time_discount"] ?? 0) / 100, 2);
            var address = customer["addresses"]?["shipping"];
            return Server.Ok(new
            {
                products = Cart.Lines(customer).Select(l => Catalog.Pill(Catalog.Product(store, l.Key), (string?)l.Value!["protocol_id"], (int)l.Value["qty"]!)),
                customer_care_timings = "Mon-Fri 9am-5pm ET",
                autoship = (bool?)customer["autoship"] != false,
                channel = (int?)customer["channel"] ?? 11,
                subtotal = Catalog.Money(subtotal),
                discount_amount = Catalog.Money(discount),
                total_amount = Catalog.Money(subtotal - discount),
                firstname = (string?)customer["first_name"],
                last_day_order_change = Iso(next.AddDays(-3)),
                subscription_date = (string?)customer["subscription_date"],
                country_code = (string?)address?["countrycode"] ?? "US",
                state_code = (string?)address?["s_id"] ?? "",
                reorder_push_days = PushDays,
                true_order_date = Iso(next),
                allowed_next_shipdate_move = Iso(next.AddDays(PushDays))
            });
        });

        app.MapGet("/supplement", (string? ndckey) =>
        {
            var product = store.Seed["products"]!.AsArray().FirstOrDefault(p => (string?)p!["uniqueid"] == ndckey);
            if (product == null)
                return Server.Refuse("Supplement not found");
            string name = (string)product["productname"]!, about = (string)product["description"]!;
            return Server.Ok(new
            {
                name,
                price = "$" + Catalog.Money((decimal)product["price"]!),
                hero_quote = about,
                hero_image = $"https://images.calvanor.example/product/{ndckey}-hero.png",
                pill_image = $"https://images.calvanor.example/product/{ndckey}.png",
                key_benefit_1 = about,
                is_right_for_you_1 = $"You want {about.ToLowerInvariant()}.",
                how_it_works = $"{name} supports {about.ToLowerInvariant()}.",
                when_to_take_it = "With breakfast.",
                how_to_take_it = "One a day with water.",
                research_says = $"Studies of {name} are summed up on the label."
            });
        });

        app.MapGet("/getcategories", () => Results.Json(new
        {
            success = true,
            categories = store.Seed["products"]!.AsArray().Select(p => Category(p!)).Distinct().Select(c => new { category_name = c, imagepath = "" })
        }));

        app.MapGet("/getallsupplements", (string? c_id) =>
        {
            var customer = store.Customer(c_id);
            if (customer == null)
                return Server.Refuse("Customer not found");
            return Results.Json(new
            {
                success = true,
                supplements = store.Seed["products"]!.AsArray().Select(p => new
                {
                    uniqueid = (string?)p!["uniqueid"],
                    productname = (string?)p["productname"],
                    product_desc = (string?)p["description"],
                    product_status = Cart.Quantity(customer, (string?)p["uniqueid"]) > 0 ? "Added" : "Add",
                    productimage = "https://images.calvanor.example/product/" + p["uniqueid"] + ".png",
                    price = "$" + Catalog.Money((decimal)p["price"]!),
                    categories = new[] { Category(p) }
                })
            });
        });

        app.MapGet("/remainingrecommendations", (string? c_id) =>
        {
            var customer = store.Customer(c_id);
            if (customer == null)
                return Server.Refuse("Customer not found");
            var recommended = customer["recommended"]?.AsArray().Select(r => (string?)r).ToList()
                ?? Catalog.Recommend(store, customer).Select(p => (string?)p["protocol_id"]).ToList();
            var remaining = Catalog.Protocols(store).Where(p => recommended.Contains((string?)p["protocol_id"])
                && !Cart.Active(customer).Any(a => (string?)a == (string?)p["protocol_id"])).ToList();
            return Results.Json(new
            {
                success = remaining.Count > 0,
                c_id,
                firstname = (string?)customer["first_name"],
                concerns = Catalog.Concerns(store, customer),
                protocols = remaining.Select(p => Catalog.Protocol(store, customer, p))
            });
        });
    }

    public static void MapSubscription(this WebApplication app, Store store)
    {
        app.MapPost("/subscription", async (HttpRequest request) =>
        {
            var body = await Server.Body(request);
            var customer = Subscriber(store, (string?)body["c_id"]);
            if (customer == null)
                return Server.Refuse("Customer not found");
            bool on = (bool?)body["autoship"] == true;
            customer["autoship"] = on;
            // A reactivated order whose date has passed moves to a week from today, on a weekday.
            var moveTo = DateTime.Today.AddDays(7);
            while (moveTo.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday)
                moveTo = moveTo.AddDays(1);
            var next = on && NextShip(customer) <= DateTime.Today ? moveTo.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) : "";
            var message = on ? "Your subscription has been reactivated." : "Your subscription has been cancelled.";
            return Results.Json(new { success = true, Status = "Success", message, data = new { message, next_processed_date = next } });
        });

        app.MapGet("/autoshipcancellationreasons", () => Server.Ok(new { reasons = store.Seed["cancellation_reasons"] }));

        app.MapPost("/cancellationreasons", async (HttpRequest request) =>
        {
            var body = await Server.Body(request);
            var customer = store.Customer((string?)body["c_id"]);
            var known = store.Seed["cancellation_reasons"]!.AsArray().Select(r => (string?)r!["reason_id"]).ToList();
            var reasons = ((string?)body["reasons"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
            if (customer == null || reasons.Length == 0 || reasons.Any(r => !known.Contains(r)))
                return Server.Refuse("Please choose a reason from the list.");
            ((customer["feedback"] ??= new JsonArray()).AsArray()).Add(new JsonObject { ["reasons"] = (string?)body["reasons"], ["comments"] = (string?)body["comments"] });
            return Results.Json(new { success = true, Status = "Success", message = "Thank you for your feedback." });
        });

        app.MapPost("/CancelSubscriptionOneTimeDiscount", async (HttpRequest request) =>
        {
            var body = await Server.Body(request);
            var customer = Subscriber(store, (string?)body["c_id"]);
            if (customer == null || (string?)body["coupon"] != "SUPERSAVE40APP")
                return Server.Refuse("This offer is not available.");
            if (customer["one_time_discount_used"] != null)
                return Server.Refuse("This offer has already been used.");
            customer["one_time_discount_used"] = true;
            customer["one_time_discount"] = 40;
            return Server.Ok(new { message = "40% off has been applied to your next order." });
        });
    }

    /// <summary>The shop's name for a product's category.</summary>
    static string Category(JsonNode product) => (string)store_names[(string)product["category"]!];

    static readonly Dictionary<string, string> store_names = new()
    {
        ["energy"] = "Energy", ["stress"] = "Stress & Sleep", ["digestion"] = "Digestion",
        ["weightmanagement"] = "Weight", ["hsn"] = "Hair, Skin & Nails", ["foundation"] = "Essentials"
    };
}
