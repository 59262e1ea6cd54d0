/*
 * Abstract base for the app's MAUI view models. It holds header, navigation-button, loader and
 * "Why We Ask" popup state as observable properties for page bindings. Sign-up data is read lazily
 * from stored preferences as JSON and cached. Every navigation command here (back, home, refresh,
 * menu) moves up one level of the Shell route stack.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Microsoft.Maui.Devices;
using CalvaNor.Models.Assessment;
using Preference = Microsoft.Maui.Storage.Preferences;
using Newtonsoft.Json;

namespace CalvaNor.ViewModels
{
    public abstract partial class BaseViewModel : ObservableObject
    {

        /// <summary>
        /// Cache behind GetSignUpData; null means nothing has been loaded or assigned yet.
        /// </summary>
        SignupRequestModel _SignupRequestModel = null;
        #region Properties
        public SignupRequestModel GetSignUpData
        {
            get
            {
                // Preferences are read only while the cache is null. If the stored value is
                // missing, the empty-string default is deserialized; a null result keeps the cache
                // empty, so the next read tries again.
                if (_SignupRequestModel == null)
                {
                    _SignupRequestModel = JsonConvert.DeserializeObject<SignupRequestModel>(Preference.Default.Get("SignupData", string.Empty));
                }

                return _SignupRequestModel;
            }
            set
            {
                // Replaces the cache and raises PropertyChanged, so later reads return this value
                // instead of the stored preference.
                SetProperty(ref _SignupRequestModel, value);
            }
        }


        /// <summary>
        /// [ObservableProperty] generates a PascalCase property (here ShowDummyBackButton) that
        /// raises change notifications. Bindings and code use that property, not the field.
        /// </summary>
        [ObservableProperty]
        public bool showDummyBackButton = false;

        [ObservableProperty]
        public bool showBackButton;

        [ObservableProperty]
        public bool showMenuButton;

        [ObservableProperty]
        public bool isHeaderLogoVisible = false;

        [ObservableProperty]
        public Color headerTextColor;

        [ObservableProperty]
        public Color headerBgColor;

        [ObservableProperty]
        public bool isHeaderTextVisible = false;

        [ObservableProperty]
        public bool showRightNavMenu = false;

        [ObservableProperty]
        public bool showRefreshBtn = false;

        [ObservableProperty]
        public bool showLoader = false;

        [ObservableProperty]
        public string backLogoSource = string.Empty;

        [ObservableProperty]
        public string headerLogoSource = string.Empty;

        [ObservableProperty]
        public string menuImageSource = string.Empty;

        [ObservableProperty]
        public string headerText = string.Empty;

        [ObservableProperty]
        public string rightNavImageSource = string.Empty;

        [ObservableProperty]
        public string rightNavBtnText = string.Empty;

        public ICommand ClickBackCommand { get; }

        /// <summary>
        /// The toolkit generates ClickHomeCommand from this method; ClickRefresh and ClickMenu get
        /// commands the same way.
        /// </summary>
        [RelayCommand]
        public async Task ClickHome()
        {
            // Goes up one route level, the same move as ClickBack.
            await Shell.Current.GoToAsync("..");
        }

        [RelayCommand]
        public async Task ClickRefresh()
        {
            await Shell.Current.GoToAsync("..");
        }

        [RelayCommand]
        public async Task ClickMenu()
        {
            await Shell.Current.GoToAsync("..");
        }
        [ObservableProperty]
        public bool showGotIt = true;

        [ObservableProperty]
        public string whyWeAskText;

        [ObservableProperty]
        public string whyWeAskTitle = "Why We Ask";

        [ObservableProperty]
        public string whyWeAskSingleButtonText = "Got It";

        [ObservableProperty]
        public bool showWhyWeAsk;

        [ObservableProperty]
        public bool showWhyWeAskHeading;

        [ObservableProperty]
        public bool showWhyWeAskYesNo;

        [ObservableProperty]
        public bool showWhyWeAskLabel;

        [ObservableProperty]
        public string whyWeAskNoButton;

        [ObservableProperty]
        public string whyWeAskYesButton;

        public ICommand CloseWhyWeAskPopup { get; }
        #endregion


        #region Constructor
        public BaseViewModel()
        {
            // The lambda calls the virtual ClickBack, so a subclass override runs when the command
            // fires.
            ClickBackCommand = new Command(async() => await ClickBack());
            CloseWhyWeAskPopup = new Command((x) => ExecuteCloseWhyWeAskPopup(x));
        }
        #endregion

        #region Methods


        #region Command Methods

        public virtual async Task ClickBack()
        {
            await Shell.Current.GoToAsync("..");
        }

        public virtual void ExecuteCloseWhyWeAskPopup(object x)
        {
            // The command parameter is not used here; overrides receive it through x.
            ShowWhyWeAsk = false;
        }

        #endregion
        #endregion
    }
}
