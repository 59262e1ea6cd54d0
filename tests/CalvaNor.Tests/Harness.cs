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

    public async Task InitializeAsync()
    {
        Server = CalvaNor.ApiServer.Server.Create(["--urls", "http://127.0.0.1:0", "--video-token", VideoToken]);
        await Server.StartAsync();
        Store = Server.Services.GetRequiredService<CalvaNor.ApiServer.Store>();
        var url = Server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        Phone = await Phone.Start(url + "/", url + "/video", VideoToken, _ => { });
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

    /// <summary>Signs the seeded customer in through the login screen, as a person would.</summary>
    protected async Task SignIn(string email = "ana@example.com", string password = "Secret#123")
    {
        await Go("//LoginPage");
        await Phone.Type("Email", email);
        await Phone.Type("Password", password);
        await Phone.Tap("Sign In");
    }
}
