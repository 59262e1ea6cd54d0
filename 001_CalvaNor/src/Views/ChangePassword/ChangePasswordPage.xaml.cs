/*
 * Builds a ContentPage whose injected view model becomes its binding context.
 */
using CalvaNor.ViewModels.ChangePassword;

namespace CalvaNor.Views.ChangePassword;

public partial class ChangePasswordPage : ContentPage
{
    private readonly ChangePasswordViewModel _ChangePasswordViewModel;

    public ChangePasswordPage(ChangePasswordViewModel changePasswordViewModel)
    {
        InitializeComponent();
        _ChangePasswordViewModel = changePasswordViewModel;
        // Bindings declared in this page's markup resolve against the view model set here.
        BindingContext = _ChangePasswordViewModel;
    }
}
