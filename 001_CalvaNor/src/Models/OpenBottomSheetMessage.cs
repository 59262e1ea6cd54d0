/*
 * Empty marker class with no data; receivers can tell it apart only by its type.
 */
namespace CalvaNor.Models
{
    public class OpenBottomSheetMessage
    {
        public OpenBottomSheetMessage()
        {
        }
    }
}
