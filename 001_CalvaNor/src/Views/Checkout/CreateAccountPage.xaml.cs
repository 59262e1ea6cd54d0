/*
 * Builds the account-creation page, resolving its view model from the application's service
 * container and binding the page to it.
 */
using Microsoft.Extensions.DependencyInjection;
using CalvaNor.ViewModels.Checkout;

namespace CalvaNor.Views.Checkout;

public partial class CreateAccountPage : ContentPage
{
    CreateAccountViewModel _CreateAccountViewModel;
	public CreateAccountPage()
	{
		InitializeComponent();

        // GetRequiredService throws if CreateAccountViewModel is not registered.
        this._CreateAccountViewModel = IPlatformApplication.Current!.Services.GetRequiredService<CreateAccountViewModel>();

        BindingContext = this._CreateAccountViewModel;

    }
}
