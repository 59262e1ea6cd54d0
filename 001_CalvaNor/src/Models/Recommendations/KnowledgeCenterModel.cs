/*
 * Carries the knowledge-center response, whose "data" holds customer details, a message, concerns
 * and ProtocolModel entries. It also defines ProtocolGroup, a titled, collapsible observable list
 * of PillModel items for grouped views. ProtocolGroup exposes StateIcon from its Expanded flag and
 * pushes changes through both its own PropertyChanged1 event and the collection's inherited
 * notification.
 */
using Newtonsoft.Json;
using CalvaNor.Models.Misc;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace CalvaNor.Models.Recommendations
{
    public class GetRecommendationsResponseModel : BaseModel
    {
        [JsonProperty(PropertyName = "data")]
        public KnowledgeCenterData Data { get; set; }
    }

    public class KnowledgeCenterData
    {
        [JsonProperty(PropertyName = "c_id")]
        public string C_Id { get; set; }

        [JsonProperty(PropertyName = "firstname")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "concerns")]
        public List<string> Concerns { get; set; }

        [JsonProperty(PropertyName = "protocols")]
        public List<ProtocolModel> Protocols { get; set; }
    }

    public class ProtocolGroup : ObservableCollection<PillModel>, INotifyPropertyChanged
    {
        public string Title { get; set; }
        bool _expanded;
        public bool Expanded
        {
            get => _expanded;
            // Only StateIcon is announced on a change; Expanded itself raises no notification, so
            // bindings must follow StateIcon to see the toggle.
            set
            {
                if (_expanded != value)
                {
                    _expanded = value;
                    OnPropertyChanged(nameof(StateIcon));
                }
            }
        }
        /// <summary>
        /// The field starts false, so the default expanded value of true goes through the setter
        /// and raises StateIcon, while passing false raises nothing.
        /// </summary>
        public ProtocolGroup(string title, bool expanded = true)
        {
            Title = title;
            Expanded = expanded;
        }

        public string StateIcon
        {
            get
            {
                if (!Expanded)
                    return "DArrow.png";
                else
                    return "UArrow.png";
            }
        }

        /// <summary>
        /// Raised beside the collection's own PropertyChanged, which bindings listen to through
        /// INotifyPropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged1;

        /// <summary>
        /// Raises the extra event first, then the inherited ObservableCollection notification that
        /// bindings observe.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged1?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            base.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
