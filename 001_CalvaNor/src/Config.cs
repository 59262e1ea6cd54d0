using CalvaNor.Helpers;

namespace CalvaNor
{
    /// <summary>
    /// App-wide settings. BaseUrl comes from the start's settings; the assessment settings start
    /// from the "Default" channel of AssessmentConfig and are switched while the assessment runs.
    /// </summary>
    public static class Config
    {
        /// <summary>Server address, ending with "/": every path is appended to it.</summary>
        public static string BaseUrl { get; set; }

        public static string GetBaseUrl() => BaseUrl;

        public static bool CanNavigateBack { get; set; }

        public static string AssessmentApiEndpoint { get; set; } = AssessmentConfig.Config["Default"].ApiEndpoint;

        public static int AssessmentChannelId { get; set; } = AssessmentConfig.Config["Default"].ChannelId;

        public static int StartingQuestionId { get; set; }
    }
}
