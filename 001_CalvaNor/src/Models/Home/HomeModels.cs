/*
 * Reply shapes for the home screen: videos, a first-order flag, a tip of the week, and the daily
 * video with its author. Each payload sits under its own JSON key. Every reply class except the
 * videos list wraps its payload under "data", which is mapped to a differently named property each
 * time.
 */
using Newtonsoft.Json;

namespace CalvaNor.Models.Home
{
    /// <summary>Videos for the customer's health concerns.</summary>
    public class VideosModel : BaseModel
    {
        /// <summary>
        /// This reads the key "videos", unlike the Explore VideosModel of the same name, which
        /// reads "data".
        /// </summary>
        [JsonProperty(PropertyName = "videos")]
        public List<Video> Videos { get; set; }
    }

    public class Video
    {
        [JsonProperty(PropertyName = "video_id")]
        public string VideoId { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "video_url")]
        public string VideoUrl { get; set; }

        [JsonProperty(PropertyName = "image_url")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// As on the explore Article, this is kept as text rather than a number.
        /// </summary>
        [JsonProperty(PropertyName = "minute_read")]
        public string MinuteRead { get; set; }

        [JsonProperty(PropertyName = "health_concern")]
        public string HealthConcern { get; set; }
    }

    /// <summary>Whether the customer is still on the first order.</summary>
    public class SecondOrderModel : BaseModel
    {
        /// <summary>
        /// The JSON key is "data", but code reads it as SecondOrderModelData.
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public SecondOrderData SecondOrderModelData { get; set; }
    }

    public class SecondOrderData
    {
        /// <summary>
        /// If the key is missing, this defaults to false, which reads the same as "not the first
        /// order".
        /// </summary>
        [JsonProperty(PropertyName = "is_first_order")]
        public bool IsFirstOrder { get; set; }
    }

    public class TipOfWeekModel : BaseModel
    {
        /// <summary>
        /// The property is spelled TipofWeekData, with a lower-case f, unlike its type
        /// TipOfWeekData.
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public TipOfWeekData TipofWeekData { get; set; }
    }

    public class TipOfWeekData
    {
        [JsonProperty(PropertyName = "tip_name")]
        public string TipName { get; set; }

        [JsonProperty(PropertyName = "tip_message")]
        public string TipMessage { get; set; }
    }

    /// <summary>The video of the day.</summary>
    public class DailyDoseVideoModel : BaseModel
    {
        [JsonProperty(PropertyName = "data")]
        public DailyDoseVideoData DailyDoseVideoData { get; set; }
    }

    public class DailyDoseVideoData
    {
        /// <summary>
        /// A long, unlike the string ids of Video and Article, so a non-numeric id makes
        /// deserialization throw.
        /// </summary>
        [JsonProperty(PropertyName = "dosage_video_id")]
        public long DosageVideoId { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "health_concern")]
        public string HealthConcern { get; set; }

        /// <summary>
        /// The duration stays a string here, unlike Explore's Datum.Duration, which is an int.
        /// </summary>
        [JsonProperty(PropertyName = "dosage_video_duration")]
        public string DosageVideoDuration { get; set; }

        [JsonProperty(PropertyName = "dosage_video_url")]
        public string DosageVideoUrl { get; set; }

        [JsonProperty(PropertyName = "author_image")]
        public string AuthorImage { get; set; }

        [JsonProperty(PropertyName = "author_name")]
        public string AuthorName { get; set; }

        [JsonProperty(PropertyName = "video_image")]
        public string VideoImage { get; set; }
    }
}
