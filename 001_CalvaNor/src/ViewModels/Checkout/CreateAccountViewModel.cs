/*
 * Gathers a new password for an account whose email is prefilled from stored signup JSON, and
 * posts the details to the updateaccount endpoint. Two text-changed commands keep two private
 * flags current: one for the password rules and one for whether both entries match. Along the way
 * they switch the rule checkmark images between grey and navy and toggle the mismatch message. The
 * submit command sends a request only when both flags hold.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json;
using CalvaNor.ApiManager;
using CalvaNor.Models.Assessment;
using CalvaNor.Models.Checkout.CreateAccount;
using System.Text.RegularExpressions;

namespace CalvaNor.ViewModels.Checkout
{
    public partial class CreateAccountViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only by PasswordTextChanged through NewValidations, so clearing the field leaves the
        /// last result in place.
        /// </summary>
        bool HasMetPasswordCriteria;
        /// <summary>
        /// Written by both text-changed commands; whichever field changed last decides the value.
        /// </summary>
        bool IsPasswordsMatch;
        IApiManager _ApiManager;

        [ObservableProperty]
        string upperLowerImg = "password_checkmark_grey";

        [ObservableProperty]
        string oneNumberImg = "password_checkmark_grey";

        [ObservableProperty]
        string oneSymbolImg = "password_checkmark_grey";

        [ObservableProperty]
        string charactersImg = "password_checkmark_grey";

        [ObservableProperty]
        string customerEmail;

        [ObservableProperty]
        string customerPassword;

        [ObservableProperty]
        string customerReEnteredPassword;

        [ObservableProperty]
        bool showPasswordMatchAlertMessage;

        [ObservableProperty]
        bool showCreateBtn = true;

        public CreateAccountViewModel(IApiManager apiManager)
        {
            // Requires the SignupData preference to hold serialized signup JSON, because its Email
            // prefills the form.
            string jsonData = Preferences.Default.Get("SignupData", string.Empty);
            var obj = JsonConvert.DeserializeObject<SignupRequestModel>(jsonData);
            CustomerEmail = obj.Email;
            _ApiManager = apiManager;
        }

        [RelayCommand]

        public async Task SubmitAccoutDetails()
        {
            try
            {
                // If either flag is false, the command returns without any request or alert.
                if (HasMetPasswordCriteria && IsPasswordsMatch)
                {
                    if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                    {
                        // Falls back to an empty string when no customer id is stored.
                        string id = Preferences.Default.Get("CustomerID", string.Empty);

                        // The email and both passwords are trimmed before sending, so leading or
                        // trailing spaces typed into the password never reach the server.
                        CreateAccountRequestModel requestModel = new CreateAccountRequestModel
                        {
                            Cid = id,
                            Email = CustomerEmail.Trim(),
                            Password = CustomerPassword.Trim(),
                            ConfirmPassword = CustomerReEnteredPassword.Trim(),
                            UserLog = false,
                            IsMarketplace = true,
                            Process = true
                        };

                        string url = Config.GetBaseUrl() + "updateaccount";
                        CreateAccountResponseModel responseModel = await _ApiManager.PostApiAsync<CreateAccountRequestModel, CreateAccountResponseModel>(requestModel, url);

                        // A failed response shows the server's own message and ends the command.
                        if (!responseModel.Success)
                        {
                            await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", responseModel.CreateAccountData.Message, "OK");
                            return;
                        }
                    }
                    else
                    {
                        await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", "Please check your network connectivity", "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a null response, is written to the console and shown
                // as the sync alert.
                Console.WriteLine(ex.Message);
                await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("", "We are temporarily having issues syncing data from our server. Please try again in sometime. Thank you!", "OK");
            }
        }

        /// <summary>
        /// Returns true only when all four rules pass. For example, "Abc1!xyz" lights every
        /// checkmark navy and returns true, while "abc1!xyz" greys the upper/lower mark and returns
        /// false.
        /// </summary>
        bool NewValidations(string value)
        {
            // The lookahead matches when at least eight characters of any kind follow the start of
            // the text.
            Regex eight_char = new("^(?=.{8,})");
            Regex upperCase = new("[A-Z]+");
            Regex lowerCase = new("[a-z]+");
            Regex numbers = new("[0-9]+");
            // Only the eight listed symbols count, so a password whose only symbol is "?" or "_"
            // fails this rule.
            Regex symbol = new("(?=.*[!@#$%^&*])");
            // Each rule also updates its own checkmark image, so the images always reflect the
            // latest text. The criteria are met only when every rule holds.
            bool isStatisfied = true;
            if (eight_char.IsMatch(value))
            {
                CharactersImg = "password_checkmark_navy";
            }
            else
            {
                CharactersImg = "password_checkmark_grey";
                isStatisfied = false;
            }

            if (upperCase.IsMatch(value) && lowerCase.IsMatch(value))
            {
                UpperLowerImg = "password_checkmark_navy";
            }
            else
            {
                UpperLowerImg = "password_checkmark_grey";
                isStatisfied = false;
            }

            if (numbers.IsMatch(value))
            {
                OneNumberImg = "password_checkmark_navy";
            }
            else
            {
                OneNumberImg = "password_checkmark_grey";
                isStatisfied = false;
            }

            if (symbol.IsMatch(value))
            {
                OneSymbolImg = "password_checkmark_navy";
            }
            else
            {
                OneSymbolImg = "password_checkmark_grey";
                isStatisfied = false;
            }
            return isStatisfied;
        }

        [RelayCommand]
        void RePasswordTextChanged(object x)
        {
            // The command parameter must be the entry's TextChangedEventArgs, since any other type
            // makes this cast throw.
            var eventargs = (TextChangedEventArgs)x;
            // Clearing the field skips the check, so the mismatch message keeps its previous
            // value, while the match flag drops.
            IsPasswordsMatch = false;
            if (eventargs.NewTextValue.Length > 0)
            {
                // The comparison is exact and case-sensitive against the bound password, so "Abc"
                // and "abc" count as a mismatch.
                if (eventargs.NewTextValue.Equals(CustomerPassword))
                {
                    ShowPasswordMatchAlertMessage = false;
                    IsPasswordsMatch = true;
                }
                else
                {
                    ShowPasswordMatchAlertMessage = true;
                    IsPasswordsMatch = false;
                }
            }
        }

        [RelayCommand]
        void PasswordTextChanged(object x)
        {
            // The command parameter must be the entry's TextChangedEventArgs, since any other type
            // makes this cast throw.
            var eventargs = (TextChangedEventArgs)x;
            // Editing the password checks it against the re-entered one again.
            IsPasswordsMatch = eventargs.NewTextValue.Equals(CustomerReEnteredPassword);
            // An empty password skips validation, so the checkmark images and
            // HasMetPasswordCriteria keep their previous state.
            if (eventargs.NewTextValue.Length > 0)
            {
                HasMetPasswordCriteria = NewValidations(eventargs.NewTextValue);
            }
        }
    }
}
