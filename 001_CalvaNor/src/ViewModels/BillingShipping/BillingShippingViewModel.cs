/*
 * Loads the signed-in customer's address of one kind, the list of countries, the states of the
 * chosen country, a contact link and the payment profile, all through IApiManager GET calls keyed
 * by the stored customer ID. SetPageSelection should run before GetPayBillShipDetails, because the
 * address kind it sends is fixed there. The address and the countries load separately and may
 * finish in either order; after each one, SelectCountry tries to match them. Setting the selected
 * country then starts the states request. Every request swallows its exceptions, and a failed or
 * unsuccessful call leaves the earlier values as they were.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CalvaNor.ApiManager;
using CalvaNor.Models;
using CalvaNor.Models.Address;
using CalvaNor.Models.AuthNet.CreateCustomerProfile;
using CalvaNor.Models.ContactUs;
using CalvaNor.Models.Countries;
using CalvaNor.Models.State;
using System.Collections.ObjectModel;

namespace CalvaNor.ViewModels.BillingShipping
{
    /// <summary>
    /// The shipping address, or the billing address with the saved card, of the signed-in customer.
    /// </summary>
    public partial class BillingShippingViewModel : BaseViewModel
    {
        private readonly IApiManager _ApiManager;
        /// <summary>
        /// Sent as address_type; stays "shipping" until SetPageSelection picks the billing page.
        /// </summary>
        private string addressType = "shipping";

        [ObservableProperty]
        private bool showBillingLayout;

        [ObservableProperty]
        private bool showShippingLayout;

        [ObservableProperty]
        private CustomerAddressModel address;

        [ObservableProperty]
        private ObservableCollection<Country> countriesItemSource;

        [ObservableProperty]
        private ObservableCollection<State> statesItemSource;

        [ObservableProperty]
        private Country selectedCountryName;

        [ObservableProperty]
        private State selectedState;

        [ObservableProperty]
        private PaymentProfiles paymentProfile;

        [ObservableProperty]
        private string contactUsUrl;

        public BillingShippingViewModel(IApiManager apiManager)
        {
            _ApiManager = apiManager;
            ShowBackButton = true;
            BackLogoSource = "back";
            IsHeaderTextVisible = true;
            HeaderBgColor = Colors.Transparent;
            HeaderTextColor = Colors.Black;
        }

        /// <summary>"BillingAddress" shows the billing layout; anything else the shipping one.</summary>
        public void SetPageSelection(string pageSelection)
        {
            // Any other value, including null or "ShippingAddress", gives the shipping layout, so
            // exactly one of the two flags is true.
            ShowBillingLayout = pageSelection == "BillingAddress";
            ShowShippingLayout = !ShowBillingLayout;
            addressType = ShowBillingLayout ? "billing" : "shipping";
            HeaderText = ShowBillingLayout ? "Payment method" : "Shipping address";
        }

        /// <summary>
        /// Read from Preferences on every use; LoginViewModel stores it at sign-in, and it is an
        /// empty string before then.
        /// </summary>
        private static string CustomerId => Preferences.Default.Get("CustomerID", string.Empty);

        public async Task GetPayBillShipDetails()
        {
            try
            {
                var response = await _ApiManager.GetApiAsync<ShippingAddressModel>(Config.GetBaseUrl() + "getcustomeraddress?c_id=" + CustomerId + "&address_type=" + addressType);
                if (response.Success)
                {
                    Address = response.Data;
                    // The countries may already be loaded, so the match is tried here as well as
                    // after the countries call.
                    SelectCountry();
                }
            }
            catch (Exception)
            {
            }
        }

        public async Task GetCountriesData()
        {
            try
            {
                var countries = await _ApiManager.GetApiAsync<CountriesResponseModel>(Config.GetBaseUrl() + "getcountries");
                if (countries.Success)
                {
                    CountriesItemSource = new ObservableCollection<Country>(countries.Data.Countries);
                    // Covers the case where the address arrived first.
                    SelectCountry();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Picks the address's country by its code once both the address and the countries have loaded.</summary>
        private void SelectCountry()
        {
            // FirstOrDefault gives null when no country has the address's code; the change handler
            // ignores null, so no states load then.
            if (Address != null && CountriesItemSource != null)
                SelectedCountryName = CountriesItemSource.FirstOrDefault(c => c.CountryCode == Address.CountryCode);
        }

        /// <summary>A country picked, by the address or by the person, loads its states.</summary>
        partial void OnSelectedCountryNameChanged(Country value)
        {
            // Runs without awaiting; GetStatesData catches its own exceptions, so the discarded
            // task cannot fault unobserved.
            if (value != null)
                _ = GetStatesData(value);
        }

        /// <summary>Loads the country's states and picks the address's state among them, if it is one.</summary>
        private async Task GetStatesData(Country country)
        {
            try
            {
                var states = await _ApiManager.GetApiAsync<StatesResponseModel>(Config.GetBaseUrl() + "getstates?countrycode=" + country.CountryCode);
                // If the person picked another country while this request was pending, the older
                // reply is dropped, so the states always belong to the country now selected.
                if (states.Success && country == SelectedCountryName)
                {
                    StatesItemSource = new ObservableCollection<State>(states.Data.States);
                    // With no address loaded, Address?.Sid is null.
                    SelectedState = StatesItemSource.FirstOrDefault(s => s.StateId == Address?.Sid);
                }
            }
            catch (Exception)
            {
            }
        }

        public async Task GetContactInfo()
        {
            try
            {
                var response = await _ApiManager.GetApiAsync<ContactUsModel>(Config.GetBaseUrl() + "contactinfo?contact=true");
                if (response.Success)
                {
                    // The contact link is only taken from a successful reply; otherwise
                    // ContactUsUrl stays null.
                    ContactUsUrl = response.Data.ZendeskUrl;
                }
            }
            catch (Exception)
            {
            }
        }

        public async Task CheckUserProfileInPersona()
        {
            try
            {
                // The payment profile is looked up by customer ID alone, whichever page is shown.
                var response = await _ApiManager.GetApiAsync<PaymentProfileResponseModel>(Config.GetBaseUrl() + "checkcustomerprofile?c_id=" + CustomerId);
                if (response.Success)
                {
                    PaymentProfile = response.Data;
                }
            }
            catch (Exception)
            {
            }
        }

        [RelayCommand]
        void CloseBottomSheet()
        {
            // Any recipient registered on the default messenger for CloseBottomSheetMessage does
            // the closing; this view model holds no reference to the sheet.
            WeakReferenceMessenger.Default.Send(new CloseBottomSheetMessage());
        }
    }
}
