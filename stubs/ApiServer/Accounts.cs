// Part of the API stand-in: contact details, and signing in.
using System.Text.Json.Nodes;

namespace CalvaNor.ApiServer;

static class Accounts
{
    public static void MapAccounts(this WebApplication app, Store store)
    {
        app.MapGet("/contactinfo", () => Server.Ok(store.Seed["contact"]));

        app.MapPost("/login", async (HttpRequest request) =>
        {
            var body = await Server.Body(request);
            var customer = store.CustomerByEmail((string?)body["email"]);
            if (customer == null || customer["password"] == null || (string?)customer["password"] != (string?)body["password"])
                return Server.Refuse("Invalid email or password.");
            return Server.Ok(new
            {
                message = "Signed in.",
                c_id = (string?)customer["c_id"],
                first_name = (string?)customer["first_name"],
                email = (string?)customer["email"],
                gender = (string?)customer["gender"],
                dob = (string?)customer["dob"],
                age = (int?)customer["age"] ?? 0
            });
        });
    }
}
