namespace CalvaNor;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
        Routing.RegisterRoute(nameof(Views.TermsAndConditions.TermsAndConditionsPage), typeof(Views.TermsAndConditions.TermsAndConditionsPage));
        Routing.RegisterRoute(nameof(Views.ForgotPassword.ForgotPasswordPage), typeof(Views.ForgotPassword.ForgotPasswordPage));
        Routing.RegisterRoute(nameof(Views.Assessment.KycPage), typeof(Views.Assessment.KycPage));
        Routing.RegisterRoute(nameof(Views.Assessment.AssessmentPage), typeof(Views.Assessment.AssessmentPage));
        Routing.RegisterRoute(nameof(Views.Medications.MedicationsAssessmentPage), typeof(Views.Medications.MedicationsAssessmentPage));
    }
}
