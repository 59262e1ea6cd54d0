/*
 * Shell navigation fills the four query properties, the page gets its view model from the app's
 * service container and binds to it, and each time the page appears it passes those values to the
 * view model.
 */
using CalvaNor.ViewModels.Explore;

namespace CalvaNor.Views.Explore;

[QueryProperty(nameof(ItemUrl),    nameof(ItemUrl))]
[QueryProperty(nameof(ItemName),   nameof(ItemName))]
[QueryProperty(nameof(VideoId),    nameof(VideoId))]
[QueryProperty(nameof(isArticle),  nameof(isArticle))]
public partial class ExploreDetailPage : ContentPage
{
    ExploreDetailViewModel _ExploreDetailViewModel;

    public string ItemUrl { get; set; }
    public string ItemName { get; set; }
    public string VideoId { get; set; }
    public bool isArticle { get; set; }

    public ExploreDetailPage()
    {
        InitializeComponent();
        _ExploreDetailViewModel = IPlatformApplication.Current.Services.GetService<ExploreDetailViewModel>();
        BindingContext = _ExploreDetailViewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Query properties can only be set after the constructor has run, so they are passed here
        // rather than in the constructor.
        _ExploreDetailViewModel.SetArticleDetails(ItemUrl, ItemName, VideoId, isArticle);
    }
}
