using CalvaNor.ViewModels.Account;

namespace CalvaNor.Views.Account;

public partial class AccountInfoPage : ContentPage
{
	AccountInfoViewModel _AccountInfoViewModel;
    public AccountInfoPage(AccountInfoViewModel accountInfoViewModel)
	{
		// Builds the XAML-declared elements first, so their bindings pick up the view model
		// assigned below.
		InitializeComponent();
		_AccountInfoViewModel = accountInfoViewModel;
		// Bindings in the page's XAML read their values from this view model.
		BindingContext = accountInfoViewModel;
    }
}
