using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using CalvaNor.Models;
using CalvaNor.ViewModels;
using System.Diagnostics;

namespace CalvaNor.Views.ShopAll;

public partial class ShopAllPage : ContentPage
{
    public ShopAllPage(ShopAllViewModel viewModel)
    {
        try
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
        catch (Exception ex)
        {
            Debug.WriteLine($"❌ [ShopAllPage] Constructor error: {ex.Message}");
            // Rethrown after logging, so a failed page build still surfaces to the caller.
            throw;
        }
    }

    /// <summary>
    /// async void event handler: the catch keeps command failures from crashing the app.
    /// </summary>
    private async void OnProductTapped(object sender, TappedEventArgs e)
    {
        try
        {
            // Only a tap on a Frame whose BindingContext is a Product, on a page bound to
            // ShopAllViewModel, opens details; any other sender is ignored silently.
            if (sender is Frame frame && frame.BindingContext is Product product && BindingContext is ShopAllViewModel viewModel)
            {
                await viewModel.OpenProductCommand.ExecuteAsync(product);
            }
        }
        catch (Exception ex)
        {
            Debug.WriteLine($"❌ [ShopAllPage] Error handling product tap: {ex.Message}");
        }
    }
}
