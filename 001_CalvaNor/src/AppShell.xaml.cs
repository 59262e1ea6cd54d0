namespace CalvaNor;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
        Routing.RegisterRoute(nameof(Views.TermsAndConditions.TermsAndConditionsPage), typeof(Views.TermsAndConditions.TermsAndConditionsPage));
    }
}
