// Part of the API stand-in: each person's cart, which becomes their standing order once the
// account is created, priced with the coupon they hold.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace CalvaNor.ApiServer;

static class Cart
{
    public const int Limit = 4;

    public static JsonObject Lines(JsonObject customer) => (customer["cart"] ??= new JsonObject()).AsObject();

    public static JsonArray Active(JsonObject customer) => (customer["active"] ??= new JsonArray()).AsArray();

    public static int Quantity(JsonObject customer, string? id) => (int?)Lines(customer)[id ?? ""]?["qty"] ?? 0;

    public static decimal Subtotal(Store store, JsonObject customer) =>
        Lines(customer).Sum(l => (decimal)Catalog.Product(store, l.Key)["price"]! * (int)l.Value!["qty"]!);

    /// <summary>The coupon's percentage off, 0 for an unknown or empty code.</summary>
    public static int Rate(Store store, string? coupon) => (int?)store.Seed["coupons"]![coupon?.Trim().ToUpperInvariant() ?? ""] ?? 0;

    public static void Add(JsonObject customer, string id, string? protocol, int quantity)
    {
        var line = Lines(customer)[id]?.AsObject();
        if (line == null)
            Lines(customer)[id] = new JsonObject { ["qty"] = quantity, ["protocol_id"] = protocol };
        else
            line["qty"] = (int)line["qty"]! + quantity;
    }

    static object Changed(Store store, JsonObject customer, string message)
    {
        var subtotal = Catalog.Money(Subtotal(store, customer));
        return new { success = true, message, sub_total = subtotal, display_order_value_message = $"Your next order total is ${subtotal}" };
    }

    public static void MapCart(this WebApplication app, Store store)
    {
        app.MapGet("/checkcustomerstandingorder", (string? c_id) =>
        {
            var customer = store.Customer(c_id);
            return customer == null
                ? Server.Refuse("Customer not found")
                : Server.Ok(new { message = (bool?)customer["has_standing_order"] == true ? "User has standing order" : "User has no standing order" });
        });

        app.MapGet("/getrecommendedprotocols", (string? c_id, string? coupon) =>
        {
            var customer = store.Customer(c_id);
            if (customer == null)
                return Server.Refuse("Customer not found");
            var protocols = Catalog.Protocols(store).Where(p => customer["recommended"]?.AsArray().Any(r => (string?)r == (string?)p["protocol_id"]) == true).ToList();
            var subtotal = Subtotal(store, customer);
            int rate = Rate(store, coupon);
            var discount = Math.Round(subtotal * rate / 100, 2);
            return Server.Ok(new
            {
                c_id,
                firstname = (string?)customer["first_name"],
                concerns = Catalog.Concerns(store, customer),
                subtotal = Catalog.Money(subtotal),
                discount_amount = Catalog.Money(discount),
                discount_cart_message = rate > 0 ? $"{coupon!.ToUpperInvariant()} {rate}% off" : "",
                total_amount = Catalog.Money(subtotal - discount),
                health_goals = (int?)customer["channel"] == 2,
                protocols = protocols.Select(p =>
                {
                    var shown = Catalog.Allowed(store, customer, p).ToList();
                    var price = shown.Sum(x => (decimal)x["price"]!);
                    return new
                    {
                        protocol_id = (string?)p["protocol_id"],
                        protocol_name = (string?)p["protocol_name"],
                        active = Active(customer).Any(a => (string?)a == (string?)p["protocol_id"]) ? "1" : "0",
                        thewhy = (string?)p["thewhy"],
                        description = (string?)p["thewhy"],
                        price = Catalog.Money(price),
                        perday = Catalog.Money(price / 28),
                        protocol_discount_amount = "0.00",
                        no_of_supplements = shown.Count.ToString(),
                        products = shown.Select(x => Catalog.Pill(x, (string?)p["protocol_id"], Quantity(customer, (string?)x["uniqueid"])))
                    };
                }),
                products = protocols.SelectMany(p => Catalog.Allowed(store, customer, p)
                    .Select(x => Catalog.Pill(x, (string?)p["protocol_id"], Quantity(customer, (string?)x["uniqueid"]))))
            });
        });

        app.MapPost("/addcartprotocol", async (HttpRequest request) => await ProtocolChange(store, request, true));
        app.MapPost("/removecartprotocol", async (HttpRequest request) => await ProtocolChange(store, request, false));

        app.MapPost("/addsupplement", async (HttpRequest request) => await Supplement(store, request, true));
        app.MapPost("/addrecommendprotocol", async (HttpRequest request) => await Supplement(store, request, true));
        app.MapPost("/removesupplement", async (HttpRequest request) => await Supplement(store, request, false));

        app.MapGet("/getallshoppingcartsupplements", (string? c_id, string? coupon) =>
        {
            var customer = store.Customer(c_id);
            if (customer == null)
                return Server.Refuse("Customer not found");
            int rate = Rate(store, coupon);
            return Server.Ok(new
            {
                products = store.Seed["products"]!.AsArray().Select(p => p!.AsObject()).Select(p => new
                {
                    uniqueid = (string?)p["uniqueid"],
                    productname = (string?)p["productname"],
                    title_desc_1 = (string?)p["description"],
                    imagepath = "https://images.calvanor.example/product/" + p["uniqueid"] + ".png",
                    unitprice = Catalog.Money((decimal)p["price"]!),
                    product_discount_amount = rate > 0 ? Catalog.Money((decimal)p["price"]! * (100 - rate) / 100) : "0",
                    best_seller = (string?)p["category"] == "foundation",
                    added_quantity = Quantity(customer, (string?)p["uniqueid"]).ToString()
                })
            });
        });

        app.MapPost("/updateaccount", async (HttpRequest request) =>
        {
            var body = await Server.Body(request);
            var customer = store.Customer((string?)body["c_id"]);
            string? email = ((string?)body["email"])?.Trim(), password = (string?)body["password"];
            if (customer == null)
                return Server.Refuse("Customer not found");
            if (password != (string?)body["confirm_password"])
                return Server.Refuse("Passwords do not match.");
            if (store.CustomerByEmail(email) is { } owner && owner != customer)
                return Server.Refuse("An account with this email address already exists.");
            if (!Strong(password))
                return Server.Refuse("Your password needs 8 characters, an upper and a lower case letter, a number and a symbol.");
            customer["email"] = email;
            customer["password"] = password;
            customer["has_standing_order"] = true;
            return Server.Ok(new { message = "Your account has been created.", c_id = (string?)customer["c_id"] });
        });
    }

    public static bool Strong(string? password) =>
        password != null && Regex.IsMatch(password, "^(?=.*[A-Z])(?=.*[a-z])(?=.*[0-9])(?=.*[!@#$%^&*]).{8,}$");

    static async Task<IResult> ProtocolChange(Store store, HttpRequest request, bool add)
    {
        var body = await Server.Body(request);
        var customer = store.Customer((string?)body["c_id"]);
        var protocol = Catalog.Protocols(store).FirstOrDefault(p => (string?)p["protocol_id"] == (string?)body["protocol_id"]);
        if (customer == null || protocol == null)
            return Server.Refuse("Customer or protocol not found");
        var id = (string)protocol["protocol_id"]!;
        var active = Active(customer);
        var isActive = active.Any(a => (string?)a == id);
        if (add == isActive)
            return Server.Refuse($"{protocol["protocol_name"]} is {(add ? "already" : "not")} in your cart");
        if (add)
        {
            active.Add(id);
            foreach (var product in Catalog.Allowed(store, customer, protocol).Where(p => Quantity(customer, (string?)p["uniqueid"]) == 0))
                Add(customer, (string)product["uniqueid"]!, id, 1);
        }
        else
        {
            active.Remove(active.First(a => (string?)a == id));
            foreach (var line in Lines(customer).Where(l => (string?)l.Value!["protocol_id"] == id).ToList())
                Lines(customer).Remove(line.Key);
        }
        return Server.Ok(new { message = $"{protocol["protocol_name"]} {(add ? "added to" : "removed from")} your cart" });
    }

    static async Task<IResult> Supplement(Store store, HttpRequest request, bool add)
    {
        var body = await Server.Body(request);
        var customer = store.Customer((string?)body["c_id"]);
        var id = (string?)body["ndc_code"];
        var product = store.Seed["products"]!.AsArray().FirstOrDefault(p => (string?)p!["uniqueid"] == id);
        if (customer == null || product == null)
            return Server.Refuse("Customer or supplement not found");
        var name = (string?)product["productname"];
        int have = Quantity(customer, id), change = Math.Max((int?)body["quantity"] ?? 0, 1);
        if (add)
        {
            if (have + change > Limit)
                return Results.Json(new { success = false, message = $"You can have at most {Limit} of {name}.", subMessage = "Remove one before adding more." });
            Add(customer, id!, (string?)body["protocol_id"], change);
            return Results.Json(Changed(store, customer, $"{name} added to your pack."));
        }
        if (have == 0)
            return Server.Refuse($"{name} is not in your pack.");
        if (have - change < 1)
            return Server.Refuse($"You need at least one {name} in your pack.");
        Lines(customer)[id!]!["qty"] = have - change;
        return Results.Json(Changed(store, customer, $"{name} removed from your pack."));
    }
}
