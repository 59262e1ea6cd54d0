/*
 * Collects the reasons a user ticks when cancelling, plus optional free-text comments, and hands
 * them to another part of the app through the weak-reference messenger. UpdateReasonsResponse
 * fills the header, body and reason list from a reasons response. CheckBoxTapped flips each
 * reason's image between "check" and "uncheck" and keeps SelectedReasonsList in step with it.
 * ClickSubmitReasons validates that list before ExecuteSubmitReasons builds the message, sends it
 * and navigates back.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CalvaNor.Models.ManageSubscription;
using CalvaNor.Models.MessagingCenterModel;

namespace CalvaNor.ViewModels.CancellationReasonPopUp
{
    public partial class CancellationPopUpViewModel : BaseViewModel
    {
        #region Observable Properties
        [ObservableProperty]
        string headerLabel;

        [ObservableProperty]
        string bodyLabel;

        [ObservableProperty]
        List<Reason> reasonsList;

        [ObservableProperty]
        string comments;
        #endregion

        #region Private Members
        /// <summary>
        /// Ids of the ticked reasons in tap order. The Contains checks keep each id in the list at
        /// most once.
        /// </summary>
        private readonly List<string> SelectedReasonsList = new();

        #endregion

        #region Constructor
        public CancellationPopUpViewModel() => SetupHeader();

        /// <summary>
        /// Reads Data.Reasons directly, so a response whose Data is null throws here.
        /// </summary>
        internal void UpdateReasonsResponse(CancellationReasonsModel reasonsResponse)
        {
            HeaderLabel = "Before you go, would you mind letting us know why?";
            BodyLabel = "Your feedback helps us serve you better.";
            ReasonsList = reasonsResponse.Data.Reasons;
        }

        #endregion

        private void SetupHeader()
        {
            ShowBackButton = true;
            BackLogoSource = "back";
            IsHeaderTextVisible = true;
            HeaderBgColor = Colors.Transparent;
            HeaderTextColor = Colors.Black;
            HeaderText = "Manage Subscription";
        }

        #region Command Implementation
        [RelayCommand]
        void CheckBoxTapped(object obj)
        {
            Reason reason = (Reason)obj;
            // The image file name is the only record of the tick state. Any value other than
            // "uncheck" counts as ticked, so a tap on it unticks it.
            if (reason.SingleChoiceImg.File.Equals("uncheck"))
            {
                reason.SingleChoiceImg = "check";
                if (!SelectedReasonsList.Contains(reason.ReasonId))
                    SelectedReasonsList.Add(reason.ReasonId);
            }
            else
            {
                reason.SingleChoiceImg = "uncheck";
                if (SelectedReasonsList.Contains(reason.ReasonId))
                    SelectedReasonsList.Remove(reason.ReasonId);
            }
        }

        [RelayCommand]
        async Task ClickSubmitReasons()
        {
            if (SelectedReasonsList.Count > 0)
            {
                foreach (var item in SelectedReasonsList)
                {
                    // Ticking reason id "8" makes comments mandatory. Whitespace-only text passes,
                    // because only null or empty is rejected.
                    if (item.Equals("8") && string.IsNullOrEmpty(Comments))
                    {
                        await Application.Current.MainPage.DisplayAlert("", "Please enter your comments in the comment box.", "OK");
                        return;
                    }
                }
                // For example, ticking "3" and then "8" gives "3,8", in tap order.
                var subscriptionReasons = string.Join(",", SelectedReasonsList);
                await ExecuteSubmitReasons(subscriptionReasons);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("", "Please select at least one reason.", "OK");
            }
        }
        #endregion

        #region Helper Methods
        private async Task ExecuteSubmitReasons(string reasons)
        {
            try
            {
                // Without internet nothing is sent, no alert is shown and the pop-up stays open.
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    string customerId = Preferences.Default.Get("CustomerID", string.Empty);

                    ReasonsAndCommentMessage selectedReasons = new(new SubmitCancellationReasonsModel
                    {
                        CustomerId = customerId,
                        Reasons = reasons,
                        Comments = Comments
                    });

                    // The message is sent before navigating back, so any recipient registered for
                    // ReasonsAndCommentMessage gets it while this page is still current.
                    WeakReferenceMessenger.Default.Send(selectedReasons);
                    await Shell.Current.GoToAsync("..");
                }
            }
            catch (Exception)
            {
                // An exception from building, sending or navigating ends in the same generic retry
                // alert.
                await Application.Current.MainPage.DisplayAlert("", "There was some problem. Please try again", "OK");
            }
        }
        #endregion
    }
}
