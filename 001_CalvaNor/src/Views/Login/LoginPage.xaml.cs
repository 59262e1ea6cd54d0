/*
 * Login page bound to an injected view model, labeled with the app's version and build.
 */
using Microsoft.Maui.ApplicationModel;
using CalvaNor.ViewModels.Login;

namespace CalvaNor.Views.Login;

public partial class LoginPage : ContentPage
{
    public LoginPage(LoginViewModel loginViewModel)
    {
        InitializeComponent();
        BindingContext = loginViewModel;
        // Yields text such as "v1.0 (1)".
        lblVersion.Text = $"v{AppInfo.VersionString} ({AppInfo.BuildString})";
    }
}
