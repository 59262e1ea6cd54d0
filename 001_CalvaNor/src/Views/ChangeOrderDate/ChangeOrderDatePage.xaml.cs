/*
 * Resolves its view model from the app's service container and binds to it, then, each time it
 * appears, loads the scheduled date and colors the calendar's selected day.
 */
using CalvaNor.ViewModels.ChangeOrderDate;

namespace CalvaNor.Views.ChangeOrderDate;

public partial class ChangeOrderDatePage : ContentPage
{
    private ChangeOrderDateViewModel _changeOrderDateViewModel;
    public ChangeOrderDatePage()
    {
        InitializeComponent();
        _changeOrderDateViewModel = IPlatformApplication.Current.Services.GetRequiredService<ChangeOrderDateViewModel>();
        BindingContext = _changeOrderDateViewModel;
    }

    protected async override void OnAppearing()
    {
        base.OnAppearing();
        await _changeOrderDateViewModel.GetScheduledDate();
        // Runs after the awaited load, and the resource indexer throws if no TitleTextColor key
        // exists in the application resources.
        CalendarControl.SelectedDayBackgroundColor = (Color)Application.Current.Resources["TitleTextColor"];
    }
}
