/*
 * Backs the account menu: AccountToggle takes the tapped item's action string, opens the matching
 * page by route name or an external web page, and shows the loader during the switch. The IsBusy
 * flag stops a second tap from starting another navigation while one is under way.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using System;
using System.Threading.Tasks;

namespace CalvaNor.ViewModels.Account
{
    public partial class AccountViewModel : BaseViewModel
    {
        #region Binding Properties
        [ObservableProperty]
        private bool isBusy;
        #endregion

        public AccountViewModel()
        {
            SetHeader();
        }

        /// <summary>
        /// Sets the inherited header properties: a back button with a visible title on a
        /// transparent background, with the menu, dummy back button and right menu hidden.
        /// </summary>
        private void SetHeader()
        {
            ShowDummyBackButton = false;
            ShowBackButton = true;
            ShowMenuButton = false;
            BackLogoSource = "back";
            HeaderBgColor = Colors.Transparent;
            HeaderTextColor = Colors.Black;
            HeaderText = AppConstants.PageNames.Account;
            IsHeaderTextVisible = true;
            ShowRightNavMenu = false;
        }

        [RelayCommand]
        private async Task AccountToggle(object x)
        {
            // The loader turns off when the switch completes or fails; when the busy check returns
            // early, the switch under way turns it off.
            ShowLoader = true;
            try
            {
                if (IsBusy) return;
                IsBusy = true;

                // A string that matches no case navigates nowhere and only clears the loader; a
                // non-string parameter throws an InvalidCastException that the catch handles.
                switch ((string)x)
                {
                    case AppConstants.AccountActions.AccountInfo:
                        await Shell.Current.GoToAsync(nameof(ViewsPopUp.AccountInfoPage));
                        break;

                    case AppConstants.AccountActions.MyPack:
                        await Shell.Current.GoToAsync(nameof(ViewsPopUp.MyPackPage));
                        break;

                    case AppConstants.AccountActions.ManageSubscription:
                        await Shell.Current.GoToAsync(nameof(ViewsPopUp.ManageSubscriptionPage));

                        break;

                    case AppConstants.AccountActions.ChangeOrderDate:
                        await Shell.Current.GoToAsync(nameof(ViewsPopUp.ChangeOrderDatePage));

                        break;

                    case AppConstants.AccountActions.ReferAFriend:
                        // These two cases open the system browser outside the app instead of a
                        // Shell route, so the app page stays where it was.
                        await Microsoft.Maui.ApplicationModel.Browser.OpenAsync("https://www.nutrition-store.example/refer/", BrowserLaunchMode.External);
                        break;

                    case AppConstants.AccountActions.Support:
                        await Shell.Current.GoToAsync(nameof(ViewsPopUp.SupportPage));
                        break;

                    case AppConstants.AccountActions.TermsandConditions:
                        await Shell.Current.GoToAsync(nameof(ViewsPopUp.AccTermsAndConditionsPage));
                        break;

                    case AppConstants.AccountActions.PrivacyPolicy:
                        await Microsoft.Maui.ApplicationModel.Browser.OpenAsync("https://www.nutrition-store.example/privacy-policy.cfm", BrowserLaunchMode.External);

                        break;

                    case AppConstants.AccountActions.DeleteAccount:
                        await Shell.Current.GoToAsync(nameof(ViewsPopUp.DeleteAccountPage));
                        break;
                }

                ShowLoader = false;
            }
            catch (Exception ex)
            {
                // The exception is only logged, so the user sees no alert, and the loader and busy
                // flag are still cleared.
                Console.WriteLine("Exception in ExecuteAccountToggle:: " + ex.Message);
                ShowLoader = false;
            }
            // Runs after both the normal path and the catch, so a failed navigation does not leave
            // further taps blocked.
            IsBusy = false;
        }
    }
}
