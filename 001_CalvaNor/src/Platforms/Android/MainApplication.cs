/*
 * Android application object; the platform calls CreateMauiApp, which hands off to MauiProgram's
 * shared builder.
 */
using Android.App;
using Android.Runtime;


namespace CalvaNor;

[Application]
public class MainApplication : MauiApplication
{
    public MainApplication(IntPtr handle, JniHandleOwnership ownership) :
        base(handle, ownership)
    {
    }

    protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
