using CalvaNor.Device;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalvaNor.Tests;

/// <summary>Each test: the API stand-in on a free port, and the app started on the device stand-in.</summary>
public abstract class Harness : IAsyncLifetime
{
    public const string VideoToken = "test-video-token";
    protected WebApplication Server = null!;
    protected CalvaNor.ApiServer.Store Store = null!;
    protected Phone Phone = null!;
    protected string Url = null!;

    public async Task InitializeAsync()
    {
        Server = CalvaNor.ApiServer.Server.Create(["--urls", "http://127.0.0.1:0", "--video-token", VideoToken]);
        await Server.StartAsync();
        Store = Server.Services.GetRequiredService<CalvaNor.ApiServer.Store>();
        var url = Url = Server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        Phone = await Phone.Start(url + "/", url + "/video", VideoToken, _ => { });
        // The start page asks for the contact info; a test that counts requests begins after it.
        await Phone.Until(() => { lock (Store.Requests) return Store.Requests.Contains("contactinfo"); });
    }

    public async Task DisposeAsync()
    {
        Phone.Dispose();
        await Server.DisposeAsync();
        Assert.Empty(Phone.Crashes);
    }

    protected T Page<T>() where T : Page => (T)Phone.CurrentPage;

    protected T Vm<T>() => (T)Phone.CurrentPage.BindingContext;

    /// <summary>Whether the current page shows the text; read on the main thread.</summary>
    protected bool Shows(string text) => Phone.Texts(Phone.CurrentPage).Contains(text);

    protected Task Go(string route) => Phone.Do(() => Phone.Shell.GoToAsync(route));

    protected Task<bool> Pref(string key) => Phone.Read(() => Preferences.Default.Get(key, false));

    protected Task<string> PrefText(string key) => Phone.Read(() => Preferences.Default.Get(key, (string)null!));

    protected System.Text.Json.Nodes.JsonObject Customer(string id) => Store.Customer(id)!;

    /// <summary>Calls the API stand-in directly, to set a customer up.</summary>
    protected async Task Post(string path, object body)
    {
        using var http = new HttpClient();
        (await http.PostAsync(Url + "/" + path, System.Net.Http.Json.JsonContent.Create(body))).EnsureSuccessStatusCode();
    }

    /// <summary>Gives the seeded customer Ana finished answers on energy and stress, and the pack recommended for them.</summary>
    protected async Task Recommended(int channel = 11)
    {
        Customer("C1000")["answers"] = System.Text.Json.Nodes.JsonNode.Parse("""{"61200":[{"question_answer_id":"61200A"},{"question_answer_id":"61200B"}]}""");
        await Post("recommendedproducts", new { c_id = "C1000", chn = channel });
        await Phone.Do(() =>
        {
            Preferences.Default.Set("CustomerID", "C1000");
            Preferences.Default.Set("SignupData", """{"first_name":"Ana","email":"ana@example.com","gender":"F","Age":36}""");
        });
    }

    /// <summary>Signs the seeded customer in through the login screen, as a person would.</summary>
    protected async Task SignIn(string email = "ana@example.com", string password = "Secret#123")
    {
        await Go("//LoginPage");
        await Phone.Type("Email", email);
        await Phone.Type("Password", password);
        await Phone.Tap("Sign In");
    }
}
