namespace CalvaNor.Views.Recommendations;
public partial class RecommendationsLoaderPage : ContentPage
{
	public RecommendationsLoaderPage()
	{
		InitializeComponent();
	}
    protected override async void OnAppearing() 
    {
        base.OnAppearing(); 
        if(!Config.CanNavigateBack) 
        {
            this.Dispatcher.StartTimer(TimeSpan.FromSeconds(10),
                                    () =>
                                    {
                                        MainThread.BeginInvokeOnMainThread(async () =>
                                        {
                                            await Shell.Current.GoToAsync(nameof(RecommendationsPage));
                                        });
                                        // Returning false stops the timer after one tick, so the
                                        // recommendations open only once.
                                        return false;
                                    });
        }
        else
        {
            // Cleared before navigating so the next appearance waits and opens the
            // recommendations.
            Config.CanNavigateBack = false;
            // Two pops, one per screen: back past this loader and then the screen before it, so
            // returning from the recommendations does not land on the loader again. They wait
            // until the pop that revealed this page has finished.
            await Task.Yield();
            await Shell.Current.GoToAsync("..");
            await Shell.Current.GoToAsync("..");
        }
    }
}
