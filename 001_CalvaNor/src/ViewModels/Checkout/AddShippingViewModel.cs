/*
 * A two-step shipping-then-billing address form, whose back command steps from billing to shipping
 * before it leaves the page. Both steps share one set of option lists for months, years, countries
 * and states. Each step keeps its own country and state selection. A separate visibility flag
 * exists for each field's alert message.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CalvaNor.Models;
using CalvaNor.Models.Misc;
using System;
using System.Collections.ObjectModel;
using CalvaNor.Models.Countries;
using CalvaNor.Models.State;


namespace CalvaNor.ViewModels.Checkout
{
    public partial class AddShippingViewModel : BaseViewModel
    {
        //Common code
        public AddShippingViewModel()
        {
        }

        /// <summary>
        /// The toolkit generates a ClickAddShippingBillingBackCommand from this method for the view
        /// to bind to.
        /// </summary>
        [RelayCommand]
        async Task ClickAddShippingBillingBack()
        {
            // Back from billing stays on the page and returns to shipping, flipping both flags so
            // only one layout shows.
            if (ShowBillingLayout)
            {
                ShowShippingLayout = true;
                ShowBillingLayout = false;

            }
            else
            {
                // When shipping is already showing, ".." pops this page off the Shell navigation
                // stack.
                await Shell.Current.GoToAsync("..");
            }


        }

        /// <summary>
        /// Each [ObservableProperty] field yields a public property, here ShowBillingLayout, that
        /// raises change notification.
        /// </summary>
        [ObservableProperty]
        private bool showBillingLayout;

        [ObservableProperty]
        private bool showShippingLayout;

        /// <summary>
        /// The constructor assigns none of these collections, so they stay null until set.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<MonthModel> monthsItemSource;

        [ObservableProperty]
        private ObservableCollection<string> yearsItemSource;

        [ObservableProperty]
        private ObservableCollection<Country> countriesItemSource;

        [ObservableProperty]
        private ObservableCollection<State> statesItemSource;

        /// <summary>
        /// Shipping and billing keep separate country and state selections but share
        /// CountriesItemSource and StatesItemSource.
        /// </summary>
        [ObservableProperty]
        private Country selectedCountryName;

        [ObservableProperty]
        private Country selectedCountryNameBilling;

        [ObservableProperty]
        private State selectedState;

        [ObservableProperty]
        private State selectedStateBilling;

        [ObservableProperty]
        private int stateSelectedIndex;

        /// <summary>
        /// Each flag shows one field's alert message, starting false.
        /// </summary>
        [ObservableProperty]
        private bool showFirstNameAlertMessage;

        [ObservableProperty]
        private bool showLastNameAlertMessage;

        [ObservableProperty]
        private bool showAddressAlertMessage;

        [ObservableProperty]
        private bool showCountryAlertMessage;

        [ObservableProperty]
        private bool showStateAlertMessage;

        [ObservableProperty]
        private bool showZipCodeAlertMessage;

        [ObservableProperty]
        private bool showPhoneAlertMessage;

        [ObservableProperty]
        private bool showCityAlertMessage;

        [ObservableProperty]
        private bool showValidCvvAlertMessage;

        [ObservableProperty]
        private bool showNameOnCardAlertMessage;

        [ObservableProperty]
        private bool showCardNumberAlertMessage;

        [ObservableProperty]
        private bool showExpMonthAlertMessage;

        [ObservableProperty]
        private bool showExpYearAlertMessage;


    }
}
