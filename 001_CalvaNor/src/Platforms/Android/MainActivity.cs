/*
 * Android launcher activity that hosts the MAUI app.
 */
using Android.App;
using Android.Content.PM;

namespace CalvaNor;

/// <summary>
/// The listed configuration changes are handled without recreating the activity, and the screen
/// stays locked to portrait.
/// </summary>
[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density, ScreenOrientation = ScreenOrientation.Portrait)]
public class MainActivity : MauiAppCompatActivity
{
}
