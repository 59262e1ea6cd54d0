using CalvaNor.Models.ManageSubscription;

namespace CalvaNor.Models.MessagingCenterModel
{
    /// <summary>Carries the cancellation reasons from the reasons popup to the subscription screen.</summary>
    public class ReasonsAndCommentMessage
    {
        public ReasonsAndCommentMessage(SubmitCancellationReasonsModel cancellationReasons)
        {
            CancellationReasons = cancellationReasons;
        }

        public SubmitCancellationReasonsModel CancellationReasons { get; }
    }
}
