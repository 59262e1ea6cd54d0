/*
 * Backs the account info page: it fills the header, shows the stored first name and email, and
 * routes taps to the password, billing, shipping and credits pages. The navigation commands share
 * the IsBusy flag, so a tap made while another navigation is under way returns at once. Sign out
 * asks for confirmation, moves to the login page, trims the navigation stack and then clears the
 * stored account keys.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaNor.ViewModels.Account
{
    public partial class AccountInfoViewModel : BaseViewModel
    {
        #region Binding Properties
        [ObservableProperty]
        private string firstName;

        [ObservableProperty]
        private string emailId;

        [ObservableProperty]
        private bool isBusy;
        #endregion

        public AccountInfoViewModel()
        {
            SetHeader();

            // Values come from preferences each time the view model is built, and a missing key
            // yields an empty string.
            FirstName = Preferences.Default.Get<string>(AppConstants.PrefKeys.FirstName, string.Empty);
            EmailId = Preferences.Default.Get<string>(AppConstants.PrefKeys.Email, string.Empty);
        }

        private void SetHeader()
        {
            try
            {
                ShowBackButton = true;
                BackLogoSource = "back";
                IsHeaderTextVisible = true;
                HeaderBgColor = Colors.Transparent;
                HeaderTextColor = Colors.Black;
                HeaderText = AppConstants.PageNames.AccountInfo;
            }
            catch (Exception) { }
        }

        [RelayCommand]
        private async Task ChangePasswordTapped()
        {
            try
            {
                // Returning here skips the reset below, which is left to the call already holding
                // the flag; if navigation throws, the empty catch falls through so the flag is
                // still cleared.
                if (IsBusy) return;
                IsBusy = true;                
                await Shell.Current.GoToAsync(nameof(ViewsPopUp.ChangePasswordPage));
            }
            catch (Exception) { }
            IsBusy = false;
        }

        [RelayCommand]
        private async Task PaymentMethodTapped()
        {
            try
            {
                if (IsBusy) return;
                IsBusy = true;
                // The payment and shipping commands go to the same route and differ only in the
                // PageSelection value passed, "BillingAddress" here and "ShippingAddress" below.
                await Shell.Current.GoToAsync(AppRoutes.BillingShippingPage, true, new Dictionary<string, object> { { AppConstants.RouteParams.PageSelection, "BillingAddress" } });
            }
            catch (Exception) { }
            IsBusy = false;
        }

        [RelayCommand]
        private async Task ShippingAddressTapped()
        {
            try
            {
                if (IsBusy) return;
                IsBusy = true;
                await Shell.Current.GoToAsync(AppRoutes.BillingShippingPage, true, new Dictionary<string, object> { { AppConstants.RouteParams.PageSelection, "ShippingAddress" } });
            }
            catch (Exception) { }
            IsBusy = false;
        }              

        [RelayCommand]
        private async Task AccountCreditsTapped()
        {
            try
            {
                if (IsBusy) return;
                IsBusy = true;
                await Shell.Current.GoToAsync(nameof(ViewsAddOn.CreditsPage));
            }
            catch (Exception) { }
            IsBusy = false;
        }

        [RelayCommand]
        private async Task SignOutTapped()
        {
            try
            {
                // Choosing No ends the command with nothing changed.
                bool answer = await Shell.Current.DisplayAlert("", "Are you sure you want to signout?", AppConstants.Buttons.Yes, AppConstants.Buttons.No);
                if (answer)
                {
                    await Shell.Current.GoToAsync("///LoginPage");
                    if (Shell.Current.Navigation != null)
                    {
                        // Every page except the last in the stack is collected; with three pages,
                        // the first two are removed and the top one stays.
                        var pagesToRemove = Shell.Current.Navigation.NavigationStack.ToList().Take(Shell.Current.Navigation.NavigationStack.Count - 1).ToList();

                        for (int i = 0; i < pagesToRemove.Count; i++)
                        {
                            Shell.Current.Navigation.RemovePage(pagesToRemove[i]);
                        }
                    }

                    // Keys are cleared only after navigation and stack trimming succeed; a failure
                    // before this point jumps to the alert and leaves them stored.
                    Preferences.Default.Remove(AppConstants.PrefKeys.CustomerID);
                    Preferences.Default.Remove("IsTermsAndConditionAccepted");
                    Preferences.Default.Remove(AppConstants.PrefKeys.Email);
                    Preferences.Default.Remove(AppConstants.PrefKeys.FirstName);
                    Preferences.Default.Remove(AppConstants.PrefKeys.SignupData);
                }
            }
            catch (Exception)
            {
                await Shell.Current.DisplayAlert("", "There was a problem, please try again later.", AppConstants.Buttons.OK);
            }
        }
    }
}
