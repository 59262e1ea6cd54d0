/*
 * A medication list reply. Each medication also carries a checkbox image name that starts
 * unchecked, which CommunityToolkit turns into an observable CheckBoxImage property.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;

namespace CalvaNor.Models.Medications
{
    public class MedicationsResponseModel : BaseModel
    {
        [JsonProperty(PropertyName = "data")]
        public MedicationsData Data { get; set; }
    }

    public class MedicationsData
    {
        [JsonProperty(PropertyName = "medications")]
        public List<Medication> Medications { get; set; }
    }

    public partial class Medication : ObservableObject
    {
        [JsonProperty(PropertyName = "medication_id")]
        public string MedicationId { get; set; }

        [JsonProperty(PropertyName = "medication_name")]
        public string MedicationName { get; set; }

        /// <summary>
        /// [property: JsonIgnore] applies to the generated CheckBoxImage property, so the image
        /// name is never read from or written to JSON.
        /// </summary>
        [ObservableProperty]
        [property: JsonIgnore]
        string checkBoxImage = "assessment_checkbox_unchecked";
    }
}
