/*
 * The settings that each key in AssessmentConfig maps to: endpoint, channel id and first question
 * id.
 */
namespace CalvaNor.Models.Assessment
{
    public class AssessmentConfigModel
    {
        public string ApiEndpoint { get; set; }
        public int ChannelId { get; set; }
        public int StartingQuestionId { get; set; }
    }
}
