/*
 * Shows a page whose XAML bindings read from the terms view model passed to its constructor, which
 * it keeps and sets as the binding context.
 */
using CalvaNor.ViewModels.TermsAndConditions;

namespace CalvaNor.Views.TermsAndConditions;

public partial class AccTermsAndConditionsPage : ContentPage
{
    AccTermsAndConditionsViewModel _AccTermsAndConditionsViewModel;
    public AccTermsAndConditionsPage(
        AccTermsAndConditionsViewModel accTermsAndConditionsViewModel)
	{
		// Builds the XAML-declared controls before the binding context is assigned.
		InitializeComponent();
        _AccTermsAndConditionsViewModel = accTermsAndConditionsViewModel;
        BindingContext = _AccTermsAndConditionsViewModel;
    }
}
