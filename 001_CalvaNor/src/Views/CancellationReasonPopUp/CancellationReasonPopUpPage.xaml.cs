/*
 * Resolves its view model from the app's services and forwards the navigation parameter to it.
 */
using CalvaNor.Models.ManageSubscription;
using CalvaNor.ViewModels.CancellationReasonPopUp;

namespace CalvaNor.Views.CancellationReasonPopUp;

/// <summary>Asks a subscriber who cancels for the reasons, given as the "ReasonsResponse" query.</summary>
[QueryProperty(nameof(ReasonsResponse), "ReasonsResponse")]
public partial class CancellationReasonPopUpPage : ContentPage
{
    private readonly CancellationPopUpViewModel _CancellationPopUpViewModel;

    public CancellationReasonsModel ReasonsResponse
    {
        // Write-only: Shell sets it after the constructor has run, so the view model already
        // exists, and the page keeps no copy of the value.
        set => _CancellationPopUpViewModel.UpdateReasonsResponse(value);
    }

    public CancellationReasonPopUpPage()
    {
        InitializeComponent();
        BindingContext = _CancellationPopUpViewModel = IPlatformApplication.Current.Services.GetRequiredService<CancellationPopUpViewModel>();
    }
}
