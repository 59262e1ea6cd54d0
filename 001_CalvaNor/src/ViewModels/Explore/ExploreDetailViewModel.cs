/*
 * Shows an article, web page or video in a detail page: SetArticleDetails sets the header text and
 * decides what the web view loads. If a video id is given, it fetches that video's record through
 * the API manager on a background task and later points the web view at the returned player embed
 * URL. Otherwise the given URL loads directly, with "?app=true" appended for articles. A failed
 * fetch shows a generic alert on the main thread, and GoBack pops one Shell navigation level.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using CalvaNor.ApiManager;
using CalvaNor.Models.Explore;
using System;
using System.Threading.Tasks;

namespace CalvaNor.ViewModels.Explore
{
    public partial class ExploreDetailViewModel : BaseViewModel
    {
        IApiManager _ApiManager;

        public ExploreDetailViewModel(IApiManager apiManager)
        {
            _ApiManager = apiManager;
        }

        #region PROPERTIES

        [ObservableProperty]
        string customHeaderText;

        [ObservableProperty]
        WebViewSource webviewSource;

        #endregion

        internal void SetArticleDetails(string articleUrl, string articleName, string videoId, bool isArticle)
        {
            this.CustomHeaderText = articleName;

            if (!string.IsNullOrEmpty(videoId))
            {
                // Fire-and-forget, so this method returns before the video loads and WebviewSource
                // is set later from a background thread.
                Task.Run(async () =>
                {
                    await this.GetVideoById(videoId);
                });
                // A video id takes priority, so articleUrl and isArticle are ignored in this case.
                return;
            }

            if (isArticle)
            {
                // The string converts implicitly to a WebViewSource; for example "page" becomes
                // "page?app=true".
                this.WebviewSource = articleUrl + "?app=true";
            }
            else
            {
                this.WebviewSource = articleUrl;
            }
        }

        private async Task GetVideoById(string videoId)
        {
            try
            {
                var url = Constants.VimeoBaseUrl + Constants.VimeoGetAllVideos + "/" + videoId;
                var result = await _ApiManager.GetApiAsync<Datum>(url, true);

                // An empty embed URL leaves the current source unchanged, so the web view stays as
                // it was.
                if (!string.IsNullOrEmpty(result.PlayerEmbedUrl))
                {
                    this.WebviewSource = result.PlayerEmbedUrl;
                }
            }
            catch (Exception ex)
            {
                // The catch runs on the Task.Run thread, so the alert is marshalled to the main
                // thread.
                await MainThread.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK"));
            }
        }

        #region COMMANDS

        [RelayCommand]
        private async Task GoBack()
        {
            await Shell.Current.GoToAsync("..");
        }

        #endregion
    }
}
