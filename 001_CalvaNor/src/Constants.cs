namespace CalvaNor
{
    /// <summary>
    /// Preference keys, assessment answer ids and the video service's paths. The video service's
    /// address and token come from the start's settings.
    /// </summary>
    public static class Constants
    {
        public static string ULY9GF4M7IWZB6X { get; set; }

        public const string KeyCustomerID = "CustomerID";
        public const string KeyCustomerCareTimings = "CustomerCareTimings";
        public const string KeyShouldGrayOutPages = "ShouldGrayOutPages";
        public const string KeyChannelId = "ChannelId";

        /// <summary>Answers that end the assessment and sign the person out.</summary>
        public static readonly string[] ForbiddenAnswerOptions = { "62000A" };

        /// <summary>Answers that show the pregnant or nursing popup.</summary>
        public static readonly string[] PregnantAnswerOptions = { "61500A" };

        public static string VimeoBaseUrl { get; set; }
        public const string VimeoUsersPath = "/users/calvanor";
        public const string VimeoGetAllVideos = "/videos";
        public const string VimeoGetVideosForFolder = "/projects/";
        public const string VimeoWeightManagementFolder = "1001";
        public const string VimeoEnergyFolder = "1002";
        public const string VimeoStressFolder = "1003";
        public const string VimeoDigestionFolder = "1004";
        public const string VimeoHSNFolder = "1005";
    }
}
