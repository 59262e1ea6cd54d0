/*
 * Page bound to the view model passed to its constructor, which reloads contact info and credits
 * each time the page appears.
 */
using CalvaNor.ViewModels.Credits;

namespace CalvaNor.Views.Credits;

public partial class CreditsPage : ContentPage
{
	private CreditsViewModel _CreditsViewModel;

    public CreditsPage(CreditsViewModel creditsViewModel)
    {
        InitializeComponent();
        _CreditsViewModel= creditsViewModel;
        BindingContext = _CreditsViewModel;
    }

    protected override async void  OnAppearing()
    {
        base.OnAppearing();
		// Both calls start before either is awaited, so the two loads run at the same time.
		await Task.WhenAll(
			_CreditsViewModel.GetContactInfo(),
			_CreditsViewModel.GetCredits()
			);
    }
}
