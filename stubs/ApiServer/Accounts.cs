// Part of the API stand-in: contact details, signing in, changing the password, credits, the
// customer's addresses and saved card, and deleting an account after a mailed code is verified.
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

        app.MapPost("/reset", async (HttpRequest request) =>
        {
            var body = await Server.Body(request);
            var customer = store.Customer((string?)body["c_id"]);
            if (customer == null || (string?)customer["password"] != (string?)body["old_password"])
                return Server.Refuse("Your current password is not correct.");
            if (!Cart.Strong((string?)body["new_password"]))
                return Server.Refuse("Your password needs 8 characters, an upper and a lower case letter, a number and a symbol.");
            customer["password"] = (string?)body["new_password"];
            return Server.Ok(new { message = "Your password has been changed." });
        });

        app.MapGet("/getcustomercredits", (string? c_id) =>
        {
            var customer = store.Customer(c_id);
            if (customer == null)
                return Server.Refuse("Customer not found");
            return Results.Json(new
            {
                success = true,
                transactions = customer["credits"]?.AsArray().Select(c => new { credit_amount = c!["amount"]!.ToString(), credit_type = (string?)c["type"] ?? "$" }) ?? []
            });
        });

        app.MapGet("/getcustomeraddress", (string? c_id, string? address_type) =>
        {
            var address = store.Customer(c_id)?["addresses"]?[address_type ?? "shipping"];
            return address == null ? Server.Refuse("No address on file") : Server.Ok(address);
        });

        app.MapGet("/getcountries", () => Server.Ok(new { countries = store.Seed["countries"] }));

        app.MapGet("/getstates", (string? countrycode) =>
            Server.Ok(new { states = store.Seed["states"]![countrycode ?? ""] ?? new JsonArray() }));

        app.MapGet("/checkcustomerprofile", (string? c_id) =>
        {
            var profile = store.Customer(c_id)?["payment_profile"];
            return profile == null ? Server.Refuse("No payment profile on file") : Server.Ok(profile);
        });

        app.MapGet("/sendauthentication", (string? c_id) =>
        {
            var customer = store.Customer(c_id);
            if (customer == null)
                return Server.Refuse("Customer not found");
            customer["auth_code"] = Random.Shared.Next(100000, 1000000).ToString();
            customer["auth_verified"] = false;
            store.Log.LogInformation("authentication code for {Email}: {Code}", customer["email"], customer["auth_code"]);
            return Server.Ok(new { message = "Authentication code sent successfully to your email address." });
        });

        app.MapPost("/verifyauthentication", async (HttpRequest request) =>
        {
            var body = await Server.Body(request);
            var customer = store.Customer((string?)body["c_id"]);
            if (customer?["auth_code"] == null || (string?)customer["auth_code"] != (string?)body["auth_code"])
                return Server.Refuse("The code you entered is not correct.");
            customer["auth_verified"] = true;
            return Server.Ok(new { message = "Authentication verified successfully" });
        });

        app.MapPost("/removeuseraccount", async (HttpRequest request) =>
        {
            var customer = store.Customer((string?)(await Server.Body(request))["c_id"]);
            if (customer == null || (bool?)customer["auth_verified"] != true)
                return Server.Refuse("Please verify your code first.");
            store.Customers.Remove(customer);
            return Server.Ok(new { message = "Customer data has been deleted successfully." });
        });
    }
}
