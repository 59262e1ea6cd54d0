// Part of the device stand-in: what the phone's operating system gives the app (stored
// preferences, the network, app info, the browser and the dialer), kept in memory or printed.
using System.Collections.Concurrent;
using System.Reflection;

namespace CalvaNor.Device;

sealed class MemoryPreferences : IPreferences
{
    readonly ConcurrentDictionary<string, object?> values = new();

    static string Key(string key, string? sharedName) => (sharedName ?? "") + "/" + key;

    public bool ContainsKey(string key, string? sharedName = null) => values.ContainsKey(Key(key, sharedName));

    public void Remove(string key, string? sharedName = null) => values.TryRemove(Key(key, sharedName), out _);

    public void Clear(string? sharedName = null)
    {
        foreach (var key in values.Keys.Where(k => k.StartsWith((sharedName ?? "") + "/")))
            values.TryRemove(key, out _);
    }

    /// <summary>
    /// Any type of value is kept and read back here, unlike MAUI's Preferences, which throws
    /// NotSupportedException for types outside its supported primitives and dates.
    /// </summary>
    public void Set<T>(string key, T value, string? sharedName = null)
    {
        if (value is null)
            Remove(key, sharedName);
        else
            values[Key(key, sharedName)] = value;
    }

    public T Get<T>(string key, T defaultValue, string? sharedName = null) =>
        values.TryGetValue(Key(key, sharedName), out var value) && value is T typed ? typed : defaultValue;
}

sealed class Online : IConnectivity
{
    public IEnumerable<ConnectionProfile> ConnectionProfiles => [ConnectionProfile.WiFi];
    public NetworkAccess NetworkAccess => NetworkAccess.Internet;
    /// <summary>
    /// Handlers added here are dropped and never raised, so the app never sees the network change,
    /// unlike MAUI's Connectivity, which reports real changes.
    /// </summary>
    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged { add { } remove { } }
}

sealed class Info : IAppInfo
{
    public string PackageName => "com.calvanor.app";
    public string Name => "CalvaNor";
    public string VersionString => "1.0";
    public Version Version => new(1, 0);
    public string BuildString => "1";
    public void ShowSettingsUI() { }
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}

/// <summary>Browser and dialer: they print what the app opens.</summary>
sealed class Opener(Phone phone) : IBrowser, IPhoneDialer, ILauncher
{
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
    {
        phone.Opened("browser", uri.ToString());
        return Task.FromResult(true);
    }

    public bool IsSupported => true;

    public void Open(string number) => phone.Opened("dialer", number);

    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

    public Task<bool> OpenAsync(Uri uri)
    {
        phone.Opened("launcher", uri.ToString());
        return Task.FromResult(true);
    }

    public Task<bool> OpenAsync(OpenFileRequest request) => Task.FromResult(false);

    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
}

static class Essentials
{
    /// <summary>MAUI's setters for these are internal, so they are reached by name.</summary>
    public static void Install(Type type, string setter, object value) =>
        type.GetMethod(setter, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(null, [value]);
}
