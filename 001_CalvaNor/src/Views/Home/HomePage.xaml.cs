/*
 * Resolves a HomeViewModel from the app's service container and binds it to the page, then reloads
 * the home content each time the page appears.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using CalvaNor.Models;
using CalvaNor.ViewModels.Home;
using System.Threading.Tasks;

namespace CalvaNor.Views.Home;

public partial class HomePage : ContentPage
{
    HomeViewModel HomeViewModel;

    public HomePage()
	{
        InitializeComponent();
        // GetRequiredService throws if HomeViewModel is not registered.
        HomeViewModel = IPlatformApplication.Current.Services.GetRequiredService<HomeViewModel>();
        BindingContext = HomeViewModel;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        {
            // All five calls start before any is awaited, so the loads run concurrently, and
            // Task.WhenAll finishes only after every one completes.
            var getArticleTask = HomeViewModel.GetHomePageArticles();
            var getVideoTask = HomeViewModel.GetHomePageVideos();
            var getSecondOrderTask = HomeViewModel.CheckIfCustomerHasSecondOrder();
            var tipOfWeekTask = HomeViewModel.GetTipOfWeek();
            var dailyDoseVideosTask = HomeViewModel.GetDailyDoseVideos();
            await Task.WhenAll(getArticleTask, getVideoTask, getSecondOrderTask, tipOfWeekTask, dailyDoseVideosTask);
        }
    }
}
