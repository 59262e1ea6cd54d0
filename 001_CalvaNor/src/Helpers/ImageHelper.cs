/*
 * Collects image asset names as string constants in one static class, so callers share one
 * spelling of each name instead of repeating string literals. Nothing here loads, checks or
 * resolves an image. Each constant is only text handed to whatever image lookup uses it. Most
 * values are bare names with no file extension, while a few end in .webp, .gif or .png, and
 * callers receive each value exactly as written. Because the members are const, their values are
 * compiled into every caller, so changing one means rebuilding the projects that use it.
 */
namespace CalvaNor.Helpers
{
    /// <summary>
    /// Static and made only of constants, so it has no state and no instances; members are read as
    /// ImageHelper.Name.
    /// </summary>
    public static class ImageHelper
    {

        /// <summary>
        /// Unlike most bare names below, this value is a full file name with a .webp suffix.
        /// </summary>
        public const string WebpTest = "lock_discount_image.webp";
        /// <summary>
        /// Colour variants are separate assets with separate names; no code here tints an image, so
        /// switching colour means switching between the navy and white names.
        /// </summary>
        public const string HomeNavyIcon = "home_navy";
        public const string HomeWhiteIcon = "home_white";
        public const string MenuNavyIcon = "menu_navy";
        public const string MenuWhiteIcon = "menu_white";
        /// <summary>
        /// Selected and unselected states each have their own asset, so a state change is shown by
        /// swapping between the two names rather than by altering one image.
        /// </summary>
        public const string OrderSelected = "order_selected";
        public const string OrderUnSelected = "order_unselected";
        public const string NutritionistSelected = "nutritionist_selected";
        public const string NutritionistUnSelected = "nutritionist_unselected";
        public const string AccountSelected = "account_selected";
        public const string AccountUnSelected = "account_unselected";
        public const string LandingAccountIcon = "home_account";
        public const string LandingCheckInIcon = "home_check_ins";
        public const string LandingContactUsIcon = "home_contact_us";
        public const string LandingOrdersIcon = "home_orders";
        public const string PersonaFullLogo = "persona_logo";
        public const string PersonaFullLogoColor = "persona_logo_color";
        public const string PersonaHeadLogo = "persona_logo_headonly";
        /// <summary>
        /// The value does not follow the persona_logo prefix of its neighbours, so search for the
        /// value, not the constant name, when locating this asset.
        /// </summary>
        public const string PersonaHeadLogoColor = "logo_thumbprint";
        public const string PersonaTextLogo = "persona_logo_textonly";
        public const string PersonaBlackFullLogo = "personablack_newlogo";
        public const string ArrowBack = "arrow_light_blue_back";
        public const string ArrowBackWhite = "arrow_white_back";
        public const string ArrowWhiteDown = "arrow_white_down";
        public const string ArrowNavyDown = "arrow_navy_down";
        public const string ArrowNavyUp = "arrow_navy_up";
        public const string ArrowNavyRight = "arrow_navy_right";
        public const string ArrowPaginationRight = "arrow_pagination_right";
        public const string ArrowPaginationLeft = "arrow_pagination_left";
        public const string ArrowUpdateMedications = "arrow_update_medications_light_blue";
        public const string BackgroundLight = "background_light";
        public const string BackgroundDark = "background_dark";
        public const string ContactCall = "contact_call_light_blue_reversed";
        public const string ContactChat = "contact_chat_light_blue_reversed";
        public const string ContactEmail = "contact_email_light_blue_reversed";
        /// <summary>
        /// Reminder icons share the teal colour and differ only by time of day: morning, evening
        /// and bedtime.
        /// </summary>
        public const string RemindersBedTimeTeal = "reminders_bedtime_teal";
        public const string RemindersEveningTeal = "reminders_evening_teal";
        public const string RemindersMorningTeal = "reminders_morning_teal";
        /// <summary>
        /// Payment brand names only; nothing in this class maps a card number or type to one of
        /// these four values.
        /// </summary>
        public const string AmericanExpress = "payment_american_express";
        public const string Discover = "payment_discover";
        public const string MasterCard = "payment_mastercard";
        public const string Visa = "payment_visa";
        /// <summary>
        /// Each check-in category (sleep, energy, digestion) has a teal and a navy asset, named as
        /// category followed by colour.
        /// </summary>
        public const string CheckinSleepTeal = "check_ins_sleep_teal";
        public const string CheckinSleepNavy = "check_ins_sleep_navy";
        public const string CheckinEnergyTeal = "check_ins_energy_teal";
        public const string CheckinEnergyNavy = "check_ins_energy_navy";
        public const string CheckinDigestionTeal = "check_ins_digestion_teal";
        public const string CheckinDigestionNavy = "check_ins_digestion_navy";
        public const string CheckinHappyRating = "check_in_rating_happy"; 
        public const string CheckinSadRating = "check_in_rating_sad";
        public const string CheckNavy = "checked_navy";
        /// <summary>
        /// The stems differ ("checked" against "uncheck"), so one name cannot be derived from its
        /// partner by adding or removing a prefix.
        /// </summary>
        public const string UncheckedNavy = "uncheck_navy";
        public const string CheckinNotTaken = "checkin_nottaken";
        public const string CheckinTook = "checkin_took";
        public const string CheckinWeeklyLeftArrow = "checkin_weekly_left";
        public const string CheckinWeeklyRightArrow = "checkin_weekly_right";
        public const string CheckinTookWeekly = "checkin_took_weekly";
        public const string CheckinNotTakenWeekly = "checkin_nottaken_weekly";
        public const string CheckinCongrats = "checkin_congrats";
        public const string CheckinHomePageTook = "checkin_homepage_took";
        public const string CheckinHomePageNotTaken = "checkin_homepage_nottaken";
        public const string BluePlusIcon = "add_light_blue";
        public const string CloseIcon = "close";
        public const string SuccessIcon = "success_circle";
        public const string SearchIcon = "search_magnifying";
        public const string PackImage = "pack";
        public const string MedicationsImage = "medications";
        public const string PillPackImage = "pillpack";
        public const string TrackOrderVan = "track_order_van";
        public const string CurveSeperator = "curveseperator";
        public const string FilterIcon = "filter";
        public const string FilterSelectedTick = "filter_tick";
        public const string CardsIconStrip = "card_icons_strip";
        /// <summary>
        /// This is one of several separate checkbox and radio sets in this class (plain,
        /// assessment, add, radio), each with its own pair of names, so the pair must match the set
        /// in use.
        /// </summary>
        public const string CheckImg = "check";
        public const string UnCheckImg = "uncheck";
        public const string BackedByExpertsIcon = "backed_by_experts";
        public const string DeliveredToYouIcon = "delivered_to_you";
        public const string MakeItYoursIcon = "make_it_yours";
        public const string PersonalizedVitaminsIcon = "personalized_vitamins";
        public const string AssmChecboxChecked = "assessment_checkbox_checked";
        public const string AssmChecboxUnChecked = "assessment_checkbox_unchecked";
        public const string AssmRadioChecked = "assessment_radiobutton_checked";
        public const string AssmRadioUnChecked = "assessment_radiobutton_unchecked";
        public const string AssmInfoIcon = "assessment_info";
        /// <summary>
        /// This value and RecLoader carry a .gif extension, as does LoadingIcon further down.
        /// </summary>
        public const string AnimationGif = "DoctorAnimation.gif";
        public const string RecLoader = "rec_loader.gif";
        public const string AddPlusIconShop = "add_plus_shop";
        public const string ShopRemoveIcon = "shop_remove_minus";
        //Icons
        public const string MainNavigationBackButton = "back";
        public const string CalanderIcon = "calendar";
        public const string TruckIcon = "truck_time";
        public const string EditIcon = "edit";
        /// <summary>
        /// The chevron pair gives one asset for each expander state: down for one, up for the
        /// other.
        /// </summary>
        public const string ExpanderIconDown = "chevron_down";
        public const string ExpanderIconUp = "chevron_up";
        public const string DeleteIcon = "trash";
        public const string NoResult = "empty_state";
        public const string HeaderNotificationIcon = "header_notification";
        public const string HeaderMessagingIcon = "header_message_question";
        public const string PlayIcon = "play";
        public const string HomeStarsIcon = "home_stars";
        public const string HeaderUserAvatar = "header_user_avatar";
        public const string HomeHamburgerMenu = "hamburger_menu_icon";
        public const string HomeChatIcon = "home_chat_icon";
        public const string HomeMedsIcon = "home_meds_icon";

        public const string ArrowRight = "arrow_right";
        public const string ArrowLeft = "arrow_left";
        public const string Messages = "messages";
        public const string CustomerSupport = "lifebuoy";
        public const string Faq = "message_question";
        public const string Profile = "profile";
        public const string Emailicon = "email_icon";
        public const string Lockicon = "lock_icon";
        public const string Openeye = "open_eye";
        public const string Closeeye = "closed_eye";
        public const string ForgotPassLogo = "forgotpass_logo";
        public const string AddChecked = "checkbox_selected";
        public const string AddUnChecked = "checkbox_deselected";
        public const string SwapIcon = "swape_icon";
        public const string HeartIcon = "heart_icon";
        public const string UnCheckedRadio = "unchecked_radio_button";
        public const string CheckedRadio = "tick_mark_circle";
        /// <summary>
        /// The value keeps capital letters, unlike most others here, so an all-lowercase spelling
        /// would be a different string.
        /// </summary>
        public const string FavouriteIcon = "FavouriteIcon";
        public const string GroceryIcon = "grocery_icon";
        public const string RecipesIcon = "recipes_icon";
        /// <summary>
        /// The star constants give four fill levels: one third, half, two thirds and full. For
        /// example, a rating of 4.5 would be drawn as four FullStar and one HalfStar. This class
        /// holds no rounding logic, so fitting a value to these steps happens where the stars are
        /// chosen.
        /// </summary>
        public const string OneThirdStar = "one_third_star";
        public const string TwoThirdStar = "two_third_star";
        public const string HalfStar ="half_star";
        public const string FullStar ="full_star";
        public const string Trophy ="trophy";
        /// <summary>
        /// Welcome screen images carry the .webp extension in the value itself.
        /// </summary>
        public const string WelcomeScreen1 = "welcome_screen_1.webp";
        public const string WelcomeScreen2 = "welcome_screen_2.webp";
        public const string WelcomeScreen3 = "welcome_screen_3.webp";
        public const string LoadingIcon = "loading.gif";
        public const string ZendeskNutritionstImage = "zendesknutritionistsimg.webp";
        /// <summary>
        /// The WelcomeTour constants are declared in the order 1, 4, 5, 2, 6, 7, 3, 8, and their
        /// values carry no numbers; for example WelcomeTour2 is "welcome_tour_home". Any sequence
        /// must come from the constant names, not from their position in this file. This value also
        /// starts with a capital letter, unlike its siblings.
        /// </summary>
        public const string WelcomeTour1 = "Welcome_tour_screen";
        public const string WelcomeTour4 = "welcome_tour_coaches";
        public const string WelcomeTour5 = "welcome_tour_explore";
        public const string WelcomeTour2 = "welcome_tour_home";
        public const string WelcomeTour6 = "welcome_tour_meal_plan";
        public const string WelcomeTour7 = "welcome_tour_screen_notification";
        public const string WelcomeTour3 = "welcome_tour_progress";
        public const string WelcomeTour8 = "welcome_tour_screen_question";
        public const string SupplementPlaceholder = "supplements_placeholder.webp";
        public const string SupIcon = "sup_icon.png";
        /// <summary>
        /// ProgressPack and ProgressPack1 hold different strings ("progress_pack" and
        /// "pack_progress"), so they name two assets, and the 1 suffix does not appear in either
        /// value.
        /// </summary>
        public const string ProgressPack = "progress_pack";
        public const string ProgressPack1 = "pack_progress";
        public const string MorningIcon = "morning_icon";
        public const string EveningIcon = "evening_icon";
        public const string NightIcon = "night_icon";
        /// <summary>
        /// The pack selection state has one asset per state, swapped by name just as the navigation
        /// icons are.
        /// </summary>
        public const string PackSelected = "pack_select";
        public const string PackUnSelected = "pack_unselect";
        public const string ProgressAchievement = "achievement_image.png";
        /// <summary>
        /// The password checkmark comes in three colours: navy, grey and red. Which rule state each
        /// colour marks is decided by the code that picks the name.
        /// </summary>
        public const string PasswordNavyIcon = "password_checkmark_navy";
        public const string PasswordGreyIcon = "password_checkmark_grey";
        public const string PasswordRedIcon = "password_checkmark_red";
    }
}
