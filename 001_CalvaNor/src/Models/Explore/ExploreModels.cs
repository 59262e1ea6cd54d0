/*
 * Newtonsoft.Json shapes for two sources: the app server's article list, and a paged list of
 * videos in the video service's format. The paged format has data, paging, total, page and
 * per_page keys. Each video nests a pictures object. Values are taken as sent: duration is read as
 * an integer and must be numeric, while minute_read stays a string.
 */
using Newtonsoft.Json;

namespace CalvaNor.Models.Explore
{
    /// <summary>Articles: on the explore tab all or those of one health concern, on home the customer's.</summary>
    public class ArticlesModel : BaseModel
    {
        [JsonProperty(PropertyName = "articles")]
        public List<Article> Articles { get; set; }
    }

    public class Article
    {
        [JsonProperty(PropertyName = "article_id")]
        public string ArticleId { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        /// <summary>
        /// Kept as text. It is not turned into a Uri here, so a malformed address only fails when
        /// used.
        /// </summary>
        [JsonProperty(PropertyName = "article_url")]
        public string ArticleUrl { get; set; }

        [JsonProperty(PropertyName = "image_url")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// A string, not a number, so a value such as "5 min" still deserializes and shows as the
        /// server wrote it.
        /// </summary>
        [JsonProperty(PropertyName = "minute_read")]
        public string MinuteRead { get; set; }

        [JsonProperty(PropertyName = "health_concern")]
        public string HealthConcern { get; set; }
    }

    /// <summary>A page of the video service's videos.</summary>
    public class VideosModel : BaseModel
    {
        /// <summary>
        /// This VideosModel reads its videos from "data". Models.Home.VideosModel, which has the
        /// same class name, reads "videos". The namespace in use decides which one a file gets, and
        /// the two are not interchangeable. With no "data" key, this stays null.
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public List<Datum> VideoData { get; set; }

        [JsonProperty(PropertyName = "paging")]
        public Paging Paging { get; set; }

        [JsonProperty(PropertyName = "total")]
        public int Total { get; set; }

        [JsonProperty(PropertyName = "page")]
        public int Page { get; set; }

        [JsonProperty(PropertyName = "per_page")]
        public int PerPage { get; set; }
    }

    /// <summary>Addresses of the other pages, such as "/users/1/videos?page=3".</summary>
    public class Paging
    {
        /// <summary>
        /// These paths are relative to the service's address, as the summary's example shows, so
        /// the base address must be put in front before requesting one.
        /// </summary>
        [JsonProperty(PropertyName = "next")]
        public string Next { get; set; }

        [JsonProperty(PropertyName = "previous")]
        public string Previous { get; set; }

        [JsonProperty(PropertyName = "first")]
        public string First { get; set; }

        [JsonProperty(PropertyName = "last")]
        public string Last { get; set; }
    }

    /// <summary>One video of the video service.</summary>
    public class Datum : BaseModel
    {
        /// <summary>
        /// The JSON uri is kept as a plain string, not a System.Uri.
        /// </summary>
        [JsonProperty(PropertyName = "uri")]
        public string Uri { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "link")]
        public string Link { get; set; }

        /// <summary>Length in seconds.</summary>
        [JsonProperty(PropertyName = "duration")]
        public int Duration { get; set; }

        [JsonProperty(PropertyName = "player_embed_url")]
        public string PlayerEmbedUrl { get; set; }

        [JsonProperty(PropertyName = "pictures")]
        public Pictures Pictures { get; set; }
    }

    public class Pictures
    {
        /// <summary>
        /// Only base_link is mapped from the pictures object. Newtonsoft skips the other keys by
        /// default.
        /// </summary>
        [JsonProperty(PropertyName = "base_link")]
        public string BaseLink { get; set; }
    }
}
