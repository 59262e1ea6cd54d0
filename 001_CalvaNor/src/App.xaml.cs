/*
 * Loads the app's XAML resources, and gives every window the platform creates a new AppShell as
 * its root page.
 */
namespace CalvaNor;

public partial class App : Application
{
    /// <summary>Preference keys, used through nameof.</summary>
    public enum SetPreferences { CustomerID, Email, FirstName, IsTermsAndConditionAccepted, SignupData }

    public App()
    {
        InitializeComponent();
    }

    protected override Window CreateWindow(IActivationState activationState) => new Window(new AppShell());
}
