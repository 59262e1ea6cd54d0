using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using CalvaNor.Models;
using CalvaNor.ViewModels;
using CalvaNor.ViewModels.ShopAll;
using CalvaNor.Models.ShopAll;
using CommunityToolkit.Mvvm.Messaging;
using System.Diagnostics;

namespace CalvaNor.Views.ShopAll;

public partial class ShopAllPage : ContentPage
{
    private readonly ShopAllViewModel _ShopAllViewModel;

    public ShopAllPage(ShopAllViewModel viewModel)
    {
        try
        {
            InitializeComponent();
            BindingContext = _ShopAllViewModel = viewModel;
            Sheet.IsVisible = false;
            WeakReferenceMessenger.Default.Register<OpenBottomSheetMessage>(this, async (recipient, message) =>
            {
                Sheet.IsVisible = true;
                await Sheet.OpenSheet();
            });
            WeakReferenceMessenger.Default.Register<CloseBottomSheetMessage>(this, async (recipient, message) =>
            {
                await Sheet.CloseSheet();
                Sheet.IsVisible = false;
            });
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
            // Only a tap on a Frame whose BindingContext is a Supplement, on a page bound to
            // ShopAllViewModel, opens details; any other sender is ignored silently.
            if (sender is Frame frame && frame.BindingContext is Supplement product && BindingContext is ShopAllViewModel viewModel)
            {
                await viewModel.ProductImageTappedCommand.ExecuteAsync(product);
            }
        }
        catch (Exception ex)
        {
            Debug.WriteLine($"❌ [ShopAllPage] Error handling product tap: {ex.Message}");
        }
    }

    private bool loaded;

    /// <summary>
    /// On the first appearance, loads the categories, the remaining recommendations and then the
    /// whole shop; coming back from a product keeps the category picked.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        if (loaded)
            return;
        loaded = true;
        await _ShopAllViewModel.ExecuteShowCategoriesPopup();
        await _ShopAllViewModel.GetRemainingRecommendations();
        await _ShopAllViewModel.GetAllSupplements();
    }
}
