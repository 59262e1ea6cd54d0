/*
 * Resolves its view model from the app's service container and binds to it. It shows or hides a
 * bottom sheet when open or close messages arrive through the weak-reference messenger. Each time
 * the page appears, it loads today's packs and the monthly progress together.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using CalvaNor.Models;
using CalvaNor.ViewModels.Progress;
using CalvaNor.Views.ViewComponents.BottomSheetControl;

namespace CalvaNor.Views.Progress;

public partial class ProgressPage : ContentPage
{
    private readonly ProgressViewModel _ProgressViewModel;
    public ProgressPage()
    {
        InitializeComponent();
        _ProgressViewModel = IPlatformApplication.Current.Services.GetRequiredService<ProgressViewModel>();
        BindingContext = _ProgressViewModel;
        // Keeps the sheet hidden until the first open message arrives.
        Sheet.IsVisible = false;       
        WeakReferenceMessenger.Default.Register<OpenBottomSheetMessage>(this, async(recipient, message) =>
        {
            Sheet.IsVisible = true;
            await Sheet.OpenSheet();
            if(DevicePlatform.Android == DeviceInfo.Platform)
            {
                await Sheet.OpenSheet();// Quick Fix for Its not Calling Partially OnAndroid
            }
        });
        WeakReferenceMessenger.Default.Register<CloseBottomSheetMessage>(this, async(recipient, message) =>
        {
            await Sheet.CloseSheet();
            // Hides the sheet only after the close call has finished, so it stays visible while
            // closing.
            Sheet.IsVisible = false;
        });
    }

	protected override async void OnAppearing()
	{
		base.OnAppearing();
        // Uses the local date in year-month-day form.
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        var UserPack = _ProgressViewModel.GetUserPacks(today);
        var MonthlyProgress = _ProgressViewModel.GetMonthlyProgressAsync();
        _ProgressViewModel.GetReminderTime();
        // Both tasks were started before this line, so they run at the same time.
        await Task.WhenAll(UserPack,MonthlyProgress);
    }
}
