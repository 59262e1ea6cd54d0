/*
 * Shows the account-deletion page and binds it to the view model passed in through its
 * constructor.
 */
using CalvaNor.ViewModels.DeleteAccount;

namespace CalvaNor.Views.DeleteAccount;

public partial class DeleteAccountPage : ContentPage
{
    private DeleteAccountViewModel _DeleteAccountViewModel;
    public DeleteAccountPage(DeleteAccountViewModel deleteAccountViewModel)
    {
        InitializeComponent();
        _DeleteAccountViewModel = deleteAccountViewModel;
        // Child elements inherit this context, so the page's XAML bindings read from that view
        // model.
        BindingContext = deleteAccountViewModel;
    }
}
