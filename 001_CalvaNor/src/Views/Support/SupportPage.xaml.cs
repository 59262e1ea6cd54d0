/*
 * Builds the support screen from its XAML layout and binds it to a caller-supplied view model.
 */
using CalvaNor.ViewModels.Support;
using Microsoft.Maui.Controls;

namespace CalvaNor.Views.Support;


public partial class SupportPage : ContentPage
{
    private SupportViewModel _SupportViewModel;

    public SupportPage(SupportViewModel supportViewModel)
    {
        InitializeComponent();

        _SupportViewModel = supportViewModel;
        // The XAML bindings resolve their paths against this view model.
        BindingContext = supportViewModel;

    }
}
