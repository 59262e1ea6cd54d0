using CalvaNor.ViewModels.Assessment;

namespace CalvaNor.Views.Assessment;

/// <summary>Sign-up steps: name, sex, birthday and email.</summary>
public partial class KycPage : ContentPage
{
    public KycPage()
    {
        InitializeComponent();
        BindingContext = IPlatformApplication.Current.Services.GetRequiredService<KycViewModel>();
    }
}
