/*
 * Maps a key string to the assessment settings to use (API endpoint, channel id and starting
 * question id), with a Default entry, and keeps a set of the same keys for quick membership
 * checks. Both fields are static and are built once, when the class is first used.
 */
using System.Collections.Generic;
using CalvaNor.Models.Assessment;

namespace CalvaNor.Helpers
{
    public static class AssessmentConfig
    {
        /// <summary>
        /// The dictionary is public and mutable, but keySet copies its keys only once when the type
        /// is initialized, so any keys added later are not in keySet.
        /// </summary>
        public static Dictionary<string, AssessmentConfigModel> Config = new Dictionary<string, AssessmentConfigModel>
        {
            {
                "60500B", new AssessmentConfigModel
                {
                    ApiEndpoint = "advisorChannel2",
                    ChannelId = 2,
                    StartingQuestionId = 119000
                }
            },
            {
                "60500A", new AssessmentConfigModel
                {
                    ApiEndpoint = "advisorChannel2",
                    ChannelId = 2,
                    StartingQuestionId = 119000
                }
            },
            {

                "Default", new AssessmentConfigModel
                {
                    ApiEndpoint = "advisorv3",
                    ChannelId = 11,
                    StartingQuestionId = 59999
                }
            }
        };

        /// <summary>
        /// This must stay after Config. Static field initializers run in textual order, so placing
        /// it first would pass null to the HashSet constructor and throw at type load.
        /// </summary>
        public static HashSet<string> keySet = new HashSet<string>(Config.Keys);
    }
}
