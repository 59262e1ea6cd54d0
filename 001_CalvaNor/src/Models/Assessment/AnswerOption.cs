/*
 * One answer choice of an assessment question, parsed from JSON and bound to the UI, with the
 * image properties giving asset names derived from its state. The checked images come from
 * AnswerChecked on every read. The unchecked ones come from backing fields that the setters change
 * and then announce through PropertyChanged.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CalvaNor.Models.Assessment
{
    public class AnswerOption : BaseModel, INotifyPropertyChanged
    {
        /// <summary>
        /// These are the default asset names. The setters below replace only the unchecked names,
        /// never the checked ones.
        /// </summary>
        private string _AnswerInfoIcon = "assessment_info";
        private string _CheckBoxImage = "assessment_checkbox_unchecked";
        private string _RadioImage = "assessment_radiobutton_unchecked";

        [JsonProperty(PropertyName = "answer_id")]
        public string AnswerId { get; set; }

        [JsonProperty(PropertyName = "answer_value")]
        public string AnswerValue { get; set; }

        /// <summary>
        /// A plain auto-property with no change event, so setting it alone does not refresh bound
        /// images. Views update only when one of the image setters runs.
        /// </summary>
        [JsonProperty(PropertyName = "answer_checked")]
        public bool AnswerChecked { get; set; }

        [JsonProperty(PropertyName = "answer_label")]
        public string AnswerLabel { get; set; }

        [JsonProperty(PropertyName = "answer_icon")]
        public string AnswerIcon { get; set; }

        [JsonProperty(PropertyName = "answer_icon_animation")]
        public string AnswerIconAnimation { get; set; }

        [JsonProperty(PropertyName = "answer_information")]
        public string AnswerInformation { get; set; }

        public string AnswerInfoImage
        {
            get
            {
                // For example, information text such as "Take with food" gives "assessment_info",
                // while null, empty or whitespace text gives an empty string.
                return !string.IsNullOrWhiteSpace(AnswerInformation) ? _AnswerInfoIcon : string.Empty;
            }
        }

        public string CheckBoxImage
        {
            get
            {
                // While AnswerChecked is true, the setter still stores the new value, but the
                // getter keeps returning the checked name.
                return AnswerChecked ? "assessment_checkbox_checked" : _CheckBoxImage;
            }
            set
            {
                _CheckBoxImage = value;
                OnPropertyChanged("CheckBoxImage");
            }
        }

        public string RadioImage
        {
            get
            {
                return AnswerChecked ? "assessment_radiobutton_checked" : _RadioImage;
            }
            set
            {
                _RadioImage = value;
                OnPropertyChanged("RadioImage");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
