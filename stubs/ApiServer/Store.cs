// Part of the API stand-in: the data it holds, loaded from seed.json and changed by the calls.
using System.Text.Json.Nodes;

namespace CalvaNor.ApiServer;

public sealed class Store(JsonObject seed, ILogger log)
{
    public JsonObject Seed { get; } = seed;
    public ILogger Log { get; } = log;

    /// <summary>The path of each call received, in order.</summary>
    public List<string> Requests { get; } = [];
    public List<JsonObject> Customers { get; } = seed["customers"]!.AsArray().Select(c => c!.DeepClone().AsObject()).ToList();

    public JsonObject? Customer(string? id) => Customers.FirstOrDefault(c => (string?)c["c_id"] == id);

    public JsonObject? CustomerByEmail(string? email) =>
        Customers.FirstOrDefault(c => string.Equals((string?)c["email"], email?.Trim(), StringComparison.OrdinalIgnoreCase));
}
