// Part of the API stand-in: the catalogue of supplements and protocols, and each person's
// recommendations, made from the concerns they answered, without what clashes with their medications.
using System.Text.Json.Nodes;

namespace CalvaNor.ApiServer;

static class Catalog
{
    public static void MapCatalog(this WebApplication app, Store store)
    {
        app.MapPost("/recommendedproducts", async (HttpRequest request) =>
        {
            var body = await Server.Body(request);
            var customer = store.Customer((string?)body["c_id"]);
            if (customer == null)
                return Server.Refuse("Customer not found");
            var protocols = Recommend(store, customer);
            customer["channel"] = (int?)body["chn"];
            customer["recommended"] = new JsonArray(protocols.Select(p => (JsonNode)(string)p["protocol_id"]!).ToArray());
            // The recommended protocols start in the cart.
            customer["cart"] = new JsonObject();
            customer["active"] = new JsonArray(protocols.Select(p => (JsonNode)(string)p["protocol_id"]!).ToArray());
            foreach (var protocol in protocols)
                foreach (var product in Allowed(store, customer, protocol))
                    Cart.Add(customer, (string)product["uniqueid"]!, (string)protocol["protocol_id"]!, 1);
            return Server.Ok(new
            {
                c_id = (string?)customer["c_id"],
                firstname = (string?)customer["first_name"],
                concerns = Concerns(store, customer),
                protocols = protocols.Select(p => Protocol(store, customer, p))
            });
        });
    }

    public static JsonObject Product(Store store, string id) =>
        store.Seed["products"]!.AsArray().Select(p => p!.AsObject()).First(p => (string?)p["uniqueid"] == id);

    public static List<JsonObject> Protocols(Store store) => store.Seed["protocols"]!.AsArray().Select(p => p!.AsObject()).ToList();

    public static List<string> Concerns(Store store, JsonObject customer) =>
        customer["answers"]?["61200"]?.AsArray().Select(a => (string?)store.Seed["concern_answers"]![(string)a!["question_answer_id"]!])
            .OfType<string>().ToList() ?? [];

    /// <summary>The protocols for the person's concerns, or the foundation one when they named none.</summary>
    public static List<JsonObject> Recommend(Store store, JsonObject customer)
    {
        var concerns = Concerns(store, customer);
        var chosen = Protocols(store).Where(p => concerns.Contains((string)p["concern"]!)).ToList();
        return chosen.Count > 0 ? chosen : Protocols(store).Where(p => (string?)p["concern"] == "foundation").ToList();
    }

    /// <summary>The protocol's products the person may take: none that clashes with a medication they named.</summary>
    public static IEnumerable<JsonObject> Allowed(Store store, JsonObject customer, JsonObject protocol)
    {
        var meds = customer["meds"]?.AsArray().Select(m => (string?)m!["question_answer_id"]).ToList() ?? [];
        return protocol["products"]!.AsArray().Select(id => Product(store, (string)id!))
            .Where(p => !p["interacts"]!.AsArray().Any(m => meds.Contains((string?)m)));
    }

    public static object Protocol(Store store, JsonObject customer, JsonObject protocol)
    {
        var products = Allowed(store, customer, protocol).ToList();
        var price = products.Sum(p => (decimal)p["price"]!);
        return new
        {
            protocol_id = (string?)protocol["protocol_id"],
            protocol_name = (string?)protocol["protocol_name"],
            thewhy = (string?)protocol["thewhy"],
            description = (string?)protocol["thewhy"],
            price = Money(price),
            perday = Money(price / 28),
            products = products.Select(p => Pill(p, (string?)protocol["protocol_id"], 1))
        };
    }

    public static object Pill(JsonObject product, string? protocolId, int quantity) => new
    {
        uniqueid = (string?)product["uniqueid"],
        protocol_id = protocolId,
        productname = (string?)product["productname"],
        description = (string?)product["description"],
        title_desc_1 = (string?)product["description"],
        imagepath = "https://images.calvanor.example/product/" + product["uniqueid"] + ".png",
        quantity = quantity.ToString(),
        added_quantity = quantity.ToString(),
        unitprice = Money((decimal)product["price"]!)
    };

    public static string Money(decimal amount) => amount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
}
