using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Devices;
using CalvaNor.Models;
using CalvaNor.ViewModels.Explore;

namespace CalvaNor.Views.Explore;

[QueryProperty(nameof(List), "list")]
public partial class ExplorePage : ContentPage
{
    readonly ExploreViewModel _ExploreViewModel;

    /// <summary>The list to show, "Articles" or "Videos", as Home's "View All" asks.</summary>
    public string List
    {
        set
        {
            if (value == "Videos")
                _ExploreViewModel.ShowVideosCommand.Execute(null);
            else
                _ExploreViewModel.ShowArticlesCommand.Execute(null);
        }
    }
    public ExplorePage()
	{
        InitializeComponent();
        _ExploreViewModel = IPlatformApplication.Current.Services.GetRequiredService<ExploreViewModel>();

        BindingContext = _ExploreViewModel;
        Sheet.IsVisible = false;

        // Registered against this page, so each handler runs with this page's Sheet.
        WeakReferenceMessenger.Default.Register<OpenBottomSheetMessage>(this, async (recipient, message) =>
        {
            // The sheet is made visible before it opens, so the opening slide is shown.
            Sheet.IsVisible = true;
            await Sheet.OpenSheet();
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                // On Android, open is awaited a second time, only after the first open finishes.
                await Sheet.OpenSheet();
            }
        });

        WeakReferenceMessenger.Default.Register<CloseBottomSheetMessage>(this, async (recipient, message) =>
        {
            await Sheet.CloseSheet();
            // Hidden only after the close completes, so the closing slide is seen.
            Sheet.IsVisible = false;
        });
    }

    private bool loaded;

    /// <summary>
    /// Loads both lists on the first appearance only; coming back from a detail keeps the chosen
    /// concern or search and its list.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        Sheet.IsVisible = false;
        if (loaded)
            return;
        loaded = true;
        Task articlesTask = _ExploreViewModel.GetExploreArticles();
        // Only the articles task is awaited below; videos load alongside.
        _ExploreViewModel.GetVideos();
        await articlesTask;
    }
} 
