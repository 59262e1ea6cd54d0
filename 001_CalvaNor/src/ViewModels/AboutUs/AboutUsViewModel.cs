/*
 * Drives a three-step welcome carousel and a contact info lookup. The image source doubles as the
 * step marker: ShowNext compares it with the three welcome images to pick the next image, text and
 * highlighted dot. Past the last step it navigates to the login page.
 * GetAppPromoCodeAndBannerMessage stores a promo code from the API in preferences.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using CalvaNor.ApiManager;
using CalvaNor.Models.ContactUs;
using System;
using System.Net;
using System.Threading.Tasks;

namespace CalvaNor.ViewModels.AboutUs
{
    public partial class AboutUsViewModel : ObservableObject
    {
        #region Private Variables
        private readonly IApiManager _ApiManager;
        #endregion

        #region Binding Properties

        [ObservableProperty]
        private bool showFirstReason;

        [ObservableProperty]
        private string myText;

        [ObservableProperty]
        private string aboutUsImg;

        /// <summary>
        /// Dot 1 starts highlighted to match the first step set in the constructor, while dots 2
        /// and 3 start dimmed.
        /// </summary>
        [ObservableProperty]
        private Color boxView1Color = (Color)Application.Current.Resources["TitleTextColor"];

        [ObservableProperty]
        private Color boxView2Color = (Color)Application.Current.Resources["IconsTextColor"];

        [ObservableProperty]
        private Color boxView3Color = (Color)Application.Current.Resources["IconsTextColor"];
        #endregion



        public AboutUsViewModel(IApiManager apiManager)
        {
            ShowFirstReason = true;
            MyText = AppConstants.TextConstants.PerfectlyPersonalized;
            AboutUsImg = AppConstants.ImageSources.WelcomeScreen1Img;
            _ApiManager = apiManager;

        }

        [RelayCommand]
        private async Task SkipAllAsync()
        {
            await Shell.Current.GoToAsync("///LoginPage");
        }


        [RelayCommand]
        private async Task ShowNext()
        {
            // All dots are dimmed first so each branch lights only its own dot; on the last step
            // they stay dimmed before the page is left.
            ResetDotColors();
            // Example: from the first image this moves to the second with dot 2 lit, a second call
            // moves to the third with dot 3 lit, and a third call falls to the else branch.
            if (AboutUsImg.Equals(AppConstants.ImageSources.WelcomeScreen1Img))
            {
                AboutUsImg = AppConstants.ImageSources.WelcomeScreen2Img;
                MyText = "Nutrition wellness coaches";
                BoxView2Color = (Color)Application.Current.Resources["TitleTextColor"];
            }
            else if (AboutUsImg.Equals(AppConstants.ImageSources.WelcomeScreen2Img))
            {
                AboutUsImg = AppConstants.ImageSources.WelcomeScreen3Img;
                MyText = AppConstants.TextConstants.BuildDailyHabits;
                BoxView3Color = (Color)Application.Current.Resources["TitleTextColor"];

            }
            else
            {
                await SkipAllAsync();
            }
        }
        private void ResetDotColors()
        {
            BoxView1Color =
                BoxView2Color =
                    BoxView3Color = (Color)Application.Current.Resources["IconsTextColor"];
        }

        #region Api Calls
        internal async Task GetAppPromoCodeAndBannerMessage()
        {
            try
            {
                string url = CalvaNor.Config.GetBaseUrl() + "contactinfo?contact=true";
                ContactUsModel contactUsModel = await _ApiManager.GetApiAsync<ContactUsModel>(url, false);

                // The promo code is saved only when the success flag is set and the status is 200;
                // otherwise, or when any exception is swallowed below, the stored value stays
                // unchanged.
                if (contactUsModel.Success && contactUsModel.StatusCode == HttpStatusCode.OK)
                {
                    Preferences.Default.Set("AppPromocode", contactUsModel.Data.AppPromocode);
                }
            }
            catch (Exception)
            {

            }
        } 
        #endregion
    }
}
