/*
 * Sets up the account page, binding it to the injected view model and tinting BG.
 */
using CalvaNor.ViewModels.Account;

namespace CalvaNor.Views.Account;

public partial class AccountPage : ContentPage {
    public AccountPage(AccountViewModel accountViewModel) {
        InitializeComponent();
        this.BindingContext = accountViewModel;
        // Black at 0.5 alpha gives a half-transparent dark tint.
        BG.BackgroundColor = Color.FromRgba(0f, 0f, 0f, 0.5f);
    }
}
