/*
 * Models the shop-all responses: a paged supplement listing with start, end and total row counts,
 * the remaining recommendations, shopping products reused from the recommendations model, and
 * supplement categories. Supplement and Category carry client-side state, either a status label
 * and loader flag or a button style. That state raises PropertyChanged on every assignment, so
 * list items restyle in place.
 */
using Newtonsoft.Json;
using CalvaNor.Models.Recommendations;
using System.Collections.Generic;
using System.ComponentModel;

namespace CalvaNor.Models.ShopAll
{
    public class AllSupplementsResponse : BaseModel
    {
        [JsonProperty("responseCode")]
        public string ResponseCode { get; set; }

        [JsonProperty("start_row")]
        public int StartRow { get; set; }

        [JsonProperty("end_row")]
        public int EndRow { get; set; }

        [JsonProperty("total_rows")]
        public int TotalRows { get; set; }

        [JsonProperty("supplements")]
        public List<Supplement> Supplements { get; set; }
    }

    public class Supplement : INotifyPropertyChanged
    {
        /// <summary>
        /// JsonProperty on the private field lets "product_status" be written straight into the
        /// field, bypassing the notifying setter. When the key is absent, the status stays "Add".
        /// </summary>
        [JsonProperty(PropertyName = "product_status")]
        private string _productStatus = "Add";

        private bool _showLoader;

        [JsonProperty(PropertyName = "uniqueid")]
        public string UniqueId { get; set; }

        [JsonProperty(PropertyName = "productname")]
        public string ProductName { get; set; }

        [JsonProperty(PropertyName = "product_desc")]
        public string ProductDescription { get; set; }

        public string ProductStatus
        {
            get => _productStatus;
            set
            {
                // Notifies on every assignment, equal or not, so the bound view updates even when
                // the same status is set again.
                _productStatus = value;
                OnPropertyChanged(nameof(ProductStatus));
            }
        }

        [JsonProperty(PropertyName = "productimage")]
        public string ProductImage { get; set; }

        [JsonProperty(PropertyName = "price")]
        public string Price { get; set; }

        [JsonProperty(PropertyName = "categories")]
        public List<string> Categories { get; set; }


        /// <summary>
        /// Has no JsonProperty attribute; the setter raises a change on each assignment.
        /// </summary>
        public bool ShowLoader
        {
            get => _showLoader;
            set
            {
                _showLoader = value;
                OnPropertyChanged(nameof(ShowLoader));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }

    public class RemainingRecommendationsResponseModel : BaseModel
    {
        [JsonProperty(PropertyName = "c_id")]
        public string Cid { get; set; }

        [JsonProperty(PropertyName = "firstname")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "concerns")]
        public List<string> Concerns { get; set; }

        [JsonProperty(PropertyName = "protocols")]
        public List<Misc.ProtocolModel> Protocols { get; set; }
    }

    public class ShoppingSupplementResponseModel : BaseModel
    {
        /// <summary>
        /// Has no attribute, so Newtonsoft matches the key by property name. That match is
        /// case-insensitive, so a "data" key also binds.
        /// </summary>
        public ShoppingSupplementsData Data { get; set; }
    }

    public class ShoppingSupplementsData
    {
        public List<Recommendations.Product> Products { get; set; }
    }

    public class SupplementCategoriesResponseModel : BaseModel
    {
        /// <summary>
        /// The attribute still applies to Categories across the blank line.
        /// </summary>
        [JsonProperty(PropertyName = "categories")]

        public List<Category> Categories { get; set; }
    }

    public class Category : INotifyPropertyChanged
    {
        [JsonProperty(PropertyName = "category_name")]
        public string CategoryName { get; set; }

        [JsonProperty(PropertyName = "imagepath")]
        public string ImagePath { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Initialised from the "UnSelectedButton" application resource each time a Category is
        /// created, including during deserialization. Application.Current and that resource key
        /// must therefore exist by then.
        /// </summary>
        public Microsoft.Maui.Controls.Style _buttonStyle = (Microsoft.Maui.Controls.Style)Microsoft.Maui.Controls.Application.Current.Resources["UnSelectedButton"];

        /// <summary>
        /// Reassigning the style raises ButtonStyle on every set, so a bound button restyles
        /// immediately.
        /// </summary>
        public Microsoft.Maui.Controls.Style ButtonStyle
        {
            get { return _buttonStyle; }
            set
            {
                _buttonStyle = value;
                OnPropertyChanged(nameof(ButtonStyle));
            }
        }

    }
}
