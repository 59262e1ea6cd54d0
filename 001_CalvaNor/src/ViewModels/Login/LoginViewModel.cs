/*
 * Handles the sign-in screen. Each field is checked when it loses focus, and the check sets an
 * error message, a flag and a red or clear border. TappedLogin repeats both checks on the current
 * values and requires internet access. It then posts the trimmed email with the password. A good
 * reply is saved to Preferences, the password is cleared, and the app goes home or to the terms
 * page. The loader shows only while the request runs.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CalvaNor.ApiManager;
using CalvaNor.Helpers;
using CalvaNor.Models.Assessment;
using CalvaNor.Models.Login;
using Newtonsoft.Json;
using System.Text.RegularExpressions;

namespace CalvaNor.ViewModels.Login
{
    /// <summary>
    /// Sign-in screen: checks the fields when they are left, posts the credentials and stores the
    /// signed-in customer.
    /// </summary>
    public partial class LoginViewModel : BaseViewModel
    {
        private readonly IApiManager _ApiManager;

        [ObservableProperty] string email = string.Empty;
        [ObservableProperty] string password = string.Empty;
        [ObservableProperty] Color emailBorderColor = Colors.Transparent;
        [ObservableProperty] Color passwordBorderColor = Colors.Transparent;
        [ObservableProperty] bool showEmailError;
        [ObservableProperty] string emailErrorMsg;
        [ObservableProperty] bool showPasswordError;
        [ObservableProperty] string passwordErrorMsg;
        [ObservableProperty] bool passwordMasking = true;
        [ObservableProperty] string passVisibilityIcon = ImageHelper.Closeeye;

        public LoginViewModel(IApiManager apiManager)
        {
            _ApiManager = apiManager;
        }

        [RelayCommand]
        void EmailUnfocussed(object obj)
        {
            // The cast throws if the view passes something other than a string; null counts as
            // empty.
            string email = (string)obj ?? string.Empty;
            if (string.IsNullOrWhiteSpace(email))
                EmailErrorMsg = "Please enter your email address";
            else if (!Regex.IsMatch(email.Trim(), "^([a-zA-Z0-9_\\-\\.]+)@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([a-zA-Z0-9\\-]+\\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\\]?)$"))
                EmailErrorMsg = "Please enter a valid email address";
            else
                EmailErrorMsg = string.Empty;

            // The flag comes from the message, so the message, the flag and the border colour
            // always agree.
            ShowEmailError = EmailErrorMsg.Length > 0;
            EmailBorderColor = ShowEmailError ? Colors.Red : Colors.Transparent;
        }

        [RelayCommand]
        void PasswordUnfocussed(object obj)
        {
            // The password is only checked for being present; it is neither trimmed nor
            // pattern-checked.
            ShowPasswordError = string.IsNullOrWhiteSpace((string)obj);
            PasswordErrorMsg = ShowPasswordError ? "Please enter your password" : string.Empty;
            PasswordBorderColor = ShowPasswordError ? Colors.Red : Colors.Transparent;
        }

        [RelayCommand]
        void PassVisibilityToggle()
        {
            PasswordMasking = !PasswordMasking;
            PassVisibilityIcon = PasswordMasking ? ImageHelper.Closeeye : ImageHelper.Openeye;
        }

        [RelayCommand]
        async Task ForgotPassword()
        {
            await Shell.Current.GoToAsync("ForgotPasswordPage");
        }

        [RelayCommand]
        async Task TappedCreateAccount()
        {
            await Shell.Current.GoToAsync("KycPage");
        }

        [RelayCommand]
        async Task TappedLogin()
        {
            // Both checks run again here, because the person may tap sign in without ever leaving
            // a field.
            EmailUnfocussed(Email);
            PasswordUnfocussed(Password);
            if (ShowEmailError || ShowPasswordError)
                return;

            // Anything short of full internet access stops here. The notice reuses the password
            // error slot but leaves the border colour as it was.
            if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
            {
                ShowPasswordError = true;
                PasswordErrorMsg = "Please check your network connectivity";
                return;
            }

            try
            {
                // The loader is set inside try, so finally clears it even when the post throws;
                // such an exception still leaves the command, since nothing catches it.
                ShowLoader = true;
                var request = new LoginRequestModel { Email = Email.Trim(), Password = Password };
                var result = await _ApiManager.PostApiAsync<LoginRequestModel, LoginResponseModel>(request, Config.GetBaseUrl() + "login");
                if (result == null || !result.Success || result.Data == null)
                {
                    ShowPasswordError = true;
                    // A failed reply that carries data shows the server's message; with no reply
                    // or no data, the generic text is shown.
                    PasswordErrorMsg = result?.Data?.Message ?? "Something went wrong, please try again";
                    PasswordBorderColor = Colors.Red;
                    return;
                }

                var data = result.Data;
                // CustomerID is the key BillingShippingViewModel reads for its c_id query values.
                Preferences.Default.Set("CustomerID", data.Cid);
                Preferences.Default.Set("Email", data.Email);
                Preferences.Default.Set("FirstName", data.FirstName);
                // The profile is saved as JSON in the SignupRequestModel shape, with no password
                // in it.
                Preferences.Default.Set("SignupData", JsonConvert.SerializeObject(new SignupRequestModel
                {
                    FirstName = data.FirstName,
                    Email = data.Email,
                    Gender = data.Gender,
                    Dob = data.Dob,
                    Age = data.Age
                }));
                // Cleared only on success, so a failed attempt keeps the typed password for
                // another try.
                Password = string.Empty;

                // The flag defaults to false, so a first sign-in on a device goes to the terms
                // page. "//HomePage" is an absolute Shell route that replaces the stack, while the
                // terms route is pushed onto it.
                if (Preferences.Default.Get("IsTermsAndConditionAccepted", false))
                    await Shell.Current.GoToAsync("//HomePage");
                else
                    await Shell.Current.GoToAsync("TermsAndConditionsPage");
            }
            finally
            {
                ShowLoader = false;
            }
        }
    }
}
