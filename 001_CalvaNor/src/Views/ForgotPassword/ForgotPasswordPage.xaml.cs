/*
 * Opens and closes this page's bottom sheet in response to messages on the default weak-reference
 * messenger; the view model, resolved from the app's service container, is the binding context.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Devices;
using CalvaNor.Models;
using CalvaNor.ViewModels.ForgotPassword;

namespace CalvaNor.Views.ForgotPassword;

public partial class ForgotPasswordPage : ContentPage
{
    private readonly ForgotPasswordViewModel _ForgotPasswordViewModel;
    public ForgotPasswordPage() 
    {     
            InitializeComponent();
        _ForgotPasswordViewModel = IPlatformApplication.Current.Services.GetRequiredService<ForgotPasswordViewModel>();
        BindingContext = _ForgotPasswordViewModel;

        // The sheet stays hidden until an open message arrives.
        Sheet.IsVisible = false;

        WeakReferenceMessenger.Default.Register<OpenBottomSheetMessage>(this, async (recipient, message) =>
        {
            Sheet.IsVisible = true;
            await Sheet.OpenSheet();

            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                // On Android, a second open follows the first.
                await Sheet.OpenSheet();
            }
        });

        WeakReferenceMessenger.Default.Register<CloseBottomSheetMessage>(this, async (recipient, message) =>
        {
            await Sheet.CloseSheet();
            // Hiding happens only after the close call finishes.
            Sheet.IsVisible = false;
        });
    }
}
